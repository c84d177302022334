using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

/// <summary>
/// Level three, with the same rules as Level_one, its own word list and a 1.5 second win limit.
/// </summary>
public class Level_three : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Every entry is made of A-Z letters so it can be matched by the key input.
    /// </summary>
    private List<string> words = new List<string>
    {
        "amor", "casa", "vaca", "lomo", "pato", "rojo", "miel", "rueda", "tela",
        "flor", "vino", "sala", "nube", "azul", "peso", "rayo", "toro", "lava",
        "luz", "sola", "ruta", "seda", "nuez", "pico", "caja", "boca", "cubo",
        "cebo", "mano", "pala", "loma", "vida", "taza", "rama", "palo", "lago", "faro", "muro"
    };

    // -1 because SetNewWord advances the index before display, so Start shows entry 0.
    private int currentWordIndex = -1;

    private float startTime;
    private List<float> typingTimes = new List<float>();

    /// <summary>
    /// Per-word limit: a word finished within this many seconds moves the sprite right, otherwise
    /// left.
    /// </summary>
    public float typingSpeedThreshold = 2f; // Umbral de velocidad en segundos por palabra
    /// <summary>
    /// Win limit for average seconds per word, looser than level one's 1.2.
    /// </summary>
    public float desiredSpeed = 1.5f; // Velocidad deseada en segundos por palabra

    private bool isGameOver = false;

    public TextMeshProUGUI palabra;
    public TextMeshProUGUI typedTextDisplay; // Referencia para la visualización del texto
    public TextMeshProUGUI typingSpeedDisplay; // Referencia para la visualización de la velocidad

    private Coroutine currentMovementCoroutine; // Referencia a la corrutina
    public float minX = -10f; // Límite mínimo en el eje X dentro del mapa
    public float maxX = 10f;  // Límite máximo en el eje X dentro del mapa

    private float totalTypingTime = 0f;
    private int totalWordsTyped = 0;

    void Start()
    {
        SetNewWord();
    }

    void Update()
    {
        if (isGameOver)
            return;

        // Scans every KeyCode each frame, so all keys pressed in that frame are handled.
        foreach (KeyCode keyCode in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(keyCode))
            {
                // Verificar si es una tecla de letras o espacio
                if ((keyCode >= KeyCode.A && keyCode <= KeyCode.Z) || keyCode == KeyCode.Space)
                {
                    // KeyCode.Space adds a single space character.
                    typedText += keyCode == KeyCode.Space ? " " : keyCode.ToString().ToLower(); // Convertir a minúscula

                    UpdateTypingDisplay();

                    // Only an exact match completes the word; typing extra letters leaves it
                    // unmatched until they are erased.
                    if (typedText == words[currentWordIndex])
                    {
                        // Measured from when the word was shown, so time spent fixing mistakes
                        // counts.
                        float timeTaken = Time.time - startTime;
                        totalTypingTime += timeTaken; // Acumular tiempo total
                        totalWordsTyped++;             // Contar palabra escrita

                        UpdateTypingSpeed(); // Actualizar y mostrar la velocidad promedio

                        // Lógica para mover el sprite basado en la velocidad de escritura
                        if (timeTaken <= typingSpeedThreshold)
                        {
                            MoveSprite(Vector3.right); // Movimiento rápido a la derecha
                        }
                        else
                        {
                            MoveSprite(Vector3.left); // Movimiento lento a la izquierda
                        }

                        // The result is computed when the last entry is typed.
                        if (currentWordIndex < words.Count - 1)
                        {
                            SetNewWord();
                        }
                        else
                        {
                            CalculateGameResult();
                        }
                    }
                }
                else if (keyCode == KeyCode.Backspace && typedText.Length > 0)
                {
                    typedText = typedText.Substring(0, typedText.Length - 1);
                    UpdateTypingDisplay();
                }
                else if (keyCode == KeyCode.Return || keyCode == KeyCode.KeypadEnter)
                {
                    typedText = ""; // Reiniciar la palabra si se presiona Enter
                    UpdateTypingDisplay();
                }
            }
        }
    }

    private void SetNewWord()
    {
        typedText = "";
        // Index moves before display; the modulo wraps to 0 past the end.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay();
        UpdateTypingSpeed(); // Asegura que la visualización de la velocidad se actualice al cambiar de palabra
    }

    private void MoveSprite(Vector3 direction)
    {
        float moveDistance = 2f; // Distancia de movimiento
        float timeDuration = 0.5f; // Duración de la transición

        // Calcula la nueva posición, limitando el movimiento a los bordes del mapa
        Vector3 targetPosition = transform.position + direction * moveDistance;
        // Only X is clamped to minX..maxX.
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Si ya hay una corrutina en ejecución, detenla antes de iniciar una nueva
        if (currentMovementCoroutine != null)
        {
            // Stops the running slide so only one coroutine writes the position; the next slide
            // starts from the current spot.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, timeDuration));
    }

    /// <summary>
    /// Linear slide over duration seconds, then a snap to end for the leftover of the last frame
    /// step.
    /// </summary>
    private IEnumerator SmoothMove(Vector3 start, Vector3 end, float duration)
    {
        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            transform.position = Vector3.Lerp(start, end, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.position = end;
    }
    private void CalculateGameResult()
    {
        // Aquí se calcula el resultado del juego basado en la velocidad promedio de escritura
        if (AverageTypingSpeed <= desiredSpeed)
        {
            // The scene switch happens after this frame, so the save and the game-over flag below
            // still run.
            LoadScene("WinScene"); // Cambiar a la escena de ganador
        }
        else
        {
            LoadScene("LoseScene"); // Cambiar a la escena de perdedor
        }
        // Level 3 is saved on both win and loss, which lets Level_Changer offer Level_four.
        SaveLastCompletedLevel(3);
        isGameOver = true; // Marcar el juego como terminado
    }
    private void SaveLastCompletedLevel(int level)
    {
        if (AuthManager.Instance != null)
        {
            // Guardar el último nivel completado en AuthManager
            AuthManager.Instance.SetLastCompletedLevel(level);
        }
    }
    private void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName); // Cargar la escena especificada
    }
    /// <summary>
    /// Average seconds per word; float.MaxValue before any word is finished.
    /// </summary>
    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
                return float.MaxValue;

            // Example: 2 words in 1.2 and 1.8 seconds give 3.0 / 2 = 1.5, which still wins here.
            return totalTypingTime / totalWordsTyped;
        }
    }

    void UpdateTypingDisplay()
    {
        if (typedTextDisplay != null)
        {
            typedTextDisplay.text = "Escribiendo: " + typedText;
        }
    }

    void UpdateTypingSpeed()
    {
        float averageSpeed = AverageTypingSpeed;
        if (typingSpeedDisplay != null)
        {
            typingSpeedDisplay.text = "Velocidad Promedio: " + averageSpeed.ToString("F2") + " s/word";
        }
    }
}
