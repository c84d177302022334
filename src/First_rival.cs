/*
 * Moves a rival along x next to a player whose Level_one component reports average seconds per
 * word. Each frame the rival drifts one unit-direction by a random choice renewed every
 * movementInterval seconds, then eases toward a target placed ahead of a slow player or behind a
 * fast one.
 */
using UnityEngine;

public class First_rival : MonoBehaviour
{
    public Transform player;
    private Level_one playerKeyboardScript;

    public float rivalSpeed = 1.5f;
    public float movementInterval = 1f;
    public float positionAdjustmentSpeed = 2f;

    private float lastMovementTime;
    private bool moveForward;
    private Vector3 targetPosition;

    private void Start()
    {
        // Start needs player assigned and carrying Level_one, since the call below reads it
        // without a null check.
        playerKeyboardScript = player.GetComponent<Level_one>();
        lastMovementTime = Time.time;
        targetPosition = transform.position;

        // Ajustar posición inicial basada en la velocidad del jugador
        AdjustRivalPosition(playerKeyboardScript.AverageTypingSpeed);
    }

    private void Update()
    {
        if (playerKeyboardScript != null)
        {
            float playerAverageSpeed = playerKeyboardScript.AverageTypingSpeed;

            if (Time.time - lastMovementTime >= movementInterval)
            {
                lastMovementTime = Time.time;
                moveForward = Random.Range(0, 2) == 0; // Decide aleatoriamente avanzar o quedarse
            }

            // Ajustar la posición del rival basada en la velocidad del jugador
            AdjustRivalPosition(playerAverageSpeed);

            // Aplicar el movimiento del rival
            if (moveForward)
            {
                // Lerping toward a point one unit away moves exactly rivalSpeed * deltaTime units,
                // e.g. 1.5 * 0.02 = 0.03.
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.right, rivalSpeed * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, transform.position + Vector3.left, rivalSpeed * Time.deltaTime);
            }

            // Suavizar la posición final
            transform.position = Vector3.Lerp(transform.position, targetPosition, positionAdjustmentSpeed * Time.deltaTime);
        }
    }

    private void AdjustRivalPosition(float playerAverageSpeed)
    {
        // A higher average means slower typing; before any word is typed the average is
        // float.MaxValue, so this branch runs. Example: player x 0, rival x -1 gives target x 2,
        // while a rival already past the player keeps its old target.
        if (playerAverageSpeed > playerKeyboardScript.desiredSpeed)
        {
            if (transform.position.x < player.position.x)
            {
                targetPosition = new Vector3(player.position.x + 2f, transform.position.y, transform.position.z);
            }
        }
        else
        {
            if (transform.position.x > player.position.x)
            {
                targetPosition = new Vector3(player.position.x - 2f, transform.position.y, transform.position.z);
            }
        }
    }
}
