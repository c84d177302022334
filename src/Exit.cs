/*
 * Closes the running application when ExitGame is called.
 */
using UnityEngine;

public class Exit : MonoBehaviour
{
    public void ExitGame()
    {
        Application.Quit();
    }
}
