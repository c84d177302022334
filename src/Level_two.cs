using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

/// <summary>
/// Level two, with the same rules as Level_one, its own list and a 1.5 second win limit.
/// </summary>
public class Level_two : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// "pala" appears twice and each copy is a separate turn; the trailing comma is allowed by C#.
    /// </summary>
    private List<string> words = new List<string>
    {
        "pie", "rie", "pala", "pez", "rey", "ojo", "voz", "uno", "dos", "mil", "pan", "sal", "mar", "fin", "eco", "mio", "sol", "rio", "bot", "ola", "luz", "dar", "gel", "pala", "tele", "fue", "mis", "ser", "red", "tan", "vida", "alma", "lupa", "cima", "cubo", "dama", 
    };
    // -1 because SetNewWord advances the index before display, so Start shows entry 0.
    private int currentWordIndex = -1;

    private float startTime;
    private List<float> typingTimes = new List<float>();

    /// <summary>
    /// A word finished within this many seconds moves the sprite right, otherwise left.
    /// </summary>
    public float typingSpeedThreshold = 2f; // Umbral de velocidad en segundos por palabra
    /// <summary>
    /// Win limit for the average seconds per word.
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

        // Checks every KeyCode each frame so simultaneous presses are all read.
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

                    // Completion needs an exact match of the whole typed text.
                    if (typedText == words[currentWordIndex])
                    {
                        // Counted from when the word was shown, so corrections add to the time.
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
        // Moves the index before display; the modulo wraps past the end.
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
        // Clamps only X to the map limits.
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Si ya hay una corrutina en ejecución, detenla antes de iniciar una nueva
        if (currentMovementCoroutine != null)
        {
            // Only one slide runs at a time; the new one starts from the current position.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, timeDuration));
    }

    /// <summary>
    /// Linear slide over duration seconds, then a snap to the exact end point.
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
            // The scene changes after this frame, so the lines below still run.
            LoadScene("WinScene"); // Cambiar a la escena de ganador
        }
        else
        {
            LoadScene("LoseScene"); // Cambiar a la escena de perdedor
        }
        // Saves 2 whether the level was won or lost.
        SaveLastCompletedLevel(2);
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
    /// Average seconds per word, or float.MaxValue before the first finished word.
    /// </summary>
    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
                return float.MaxValue;

            // Example: 4 words in 6 seconds total give 1.5, exactly at the win limit, which counts
            // as a win.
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
