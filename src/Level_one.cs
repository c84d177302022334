using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

/// <summary>
/// Level one: the player types each listed word in turn; each finished word moves the sprite and
/// the final average sets win or loss.
/// </summary>
public class Level_one : MonoBehaviour
{
    private string typedText = "";
    /// <summary>
    /// Duplicates are allowed; each entry counts as its own turn.
    /// </summary>
    private List<string> words = new List<string>
    {
        "sol", "mar", "pez", "rio", "uva", "ojo","ala", "pan", "luz", "flor",
        "gas", "red", "mes", "voz", "sol", "par", "cal", "sur", "sol", "gol",
        "bar", "dos", "sal", "col", "gel", "ven", "hoy", "fin", "par", "lago",
        "nube", "pato"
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
    /// Win limit for the average seconds per word; lower is faster.
    /// </summary>
    public float desiredSpeed = 1.2f; // Velocidad deseada en segundos por palabra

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

        // Scans every KeyCode each frame, so several keys pressed in the same frame are all
        // handled.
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

                    // Only an exact match completes a word; a wrong letter must be erased with
                    // Backspace or cleared with Enter.
                    if (typedText == words[currentWordIndex])
                    {
                        // Time counts from when the word was shown, including any time spent
                        // correcting mistakes.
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
        // Advances the index before displaying; the modulo wraps to 0 past the end.
        currentWordIndex = (currentWordIndex + 1) % words.Count;
        startTime = Time.time;

        if (palabra != null)
        {
            palabra.text = "Escribe: " + words[currentWordIndex];
        }

        UpdateTypingDisplay();
        // Before the first word is finished the average is float.MaxValue, so the label shows that
        // value.
        UpdateTypingSpeed(); // Asegura que la visualización de la velocidad se actualice al cambiar de palabra
    }

    private void MoveSprite(Vector3 direction)
    {
        float moveDistance = 2f; // Distancia de movimiento
        float timeDuration = 0.5f; // Duración de la transición

        // Calcula la nueva posición, limitando el movimiento a los bordes del mapa
        Vector3 targetPosition = transform.position + direction * moveDistance;
        // Only X is clamped, so the sprite stays inside minX..maxX.
        targetPosition.x = Mathf.Clamp(targetPosition.x, minX, maxX);

        // Si ya hay una corrutina en ejecución, detenla antes de iniciar una nueva
        if (currentMovementCoroutine != null)
        {
            // Stopping the running slide keeps two coroutines from writing the position at once;
            // the new slide starts from wherever the old one left it.
            StopCoroutine(currentMovementCoroutine);
        }

        currentMovementCoroutine = StartCoroutine(SmoothMove(transform.position, targetPosition, timeDuration));
    }

    /// <summary>
    /// Slides linearly from start to end over duration seconds, then snaps to end to remove the
    /// leftover from the last frame step.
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
            // The load happens after this frame, so saving progress and setting isGameOver below
            // still run.
            LoadScene("WinScene"); // Cambiar a la escena de ganador
        }
        else
        {
            LoadScene("LoseScene"); // Cambiar a la escena de perdedor
        }
        // Saved whether the level was won or lost, so a loss also counts as completed.
        SaveLastCompletedLevel(1);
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
    /// Average seconds per word over finished words; float.MaxValue with none, so no win is
    /// possible before the first word.
    /// </summary>
    public float AverageTypingSpeed
    {
        get
        {
            if (totalWordsTyped == 0)
                return float.MaxValue;

            // Example: 3 words taking 1.0, 1.5 and 2.0 seconds give 4.5 / 3 = 1.5.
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
