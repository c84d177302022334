/*
 * Picks a level scene from the last completed level saved through AuthManager: ChangeScene loads
 * the level after it and RepeatLevel reloads the same one. The number is read once in Start, so a
 * save made later while this object lives is not seen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level_Changer : MonoBehaviour
{
    private int lastLevelPlayed;

    /// <summary>
    /// Start needs AuthManager.Instance to exist already, because it is read without a null check.
    /// </summary>
    private void Start()
    {
        // Obtener el último nivel completado almacenado en AuthManager
        lastLevelPlayed = AuthManager.Instance.GetLastCompletedLevel();
    }
    public void ChangeScene()
    {
        // Determinar el nombre del nivel basado en el último nivel completado
        string levelName = "";

        // Levels 1 to 9 map to the next scene, e.g. 3 loads Level_four; 0 (nothing saved) and 10
        // or above log a message and load nothing.
        if (lastLevelPlayed == 1)
        {
            levelName = "Level_two";
        }
        else if (lastLevelPlayed == 2)
        {
            levelName = "Level_three";
        }
        else if (lastLevelPlayed == 3)
        {
            levelName = "Level_four";
        }
        else if (lastLevelPlayed == 4)
        {
            levelName = "Level_five";
        }
        else if (lastLevelPlayed == 5)
        {
            levelName = "Level_six";
        }
        else if (lastLevelPlayed == 6)
        {
            levelName = "Level_seven";
        }
        else if (lastLevelPlayed == 7)
        {
            levelName = "Level_eight";
        }
        else if (lastLevelPlayed == 8)
        {
            levelName = "Level_nine";
        }
        else if (lastLevelPlayed == 9)
        {
            levelName = "Level_ten";
        }
        else
        {
            // Returning here skips LoadScene, so the current scene stays loaded.
            Debug.Log("No hay más niveles.");
            return;
        }

        // Cambiar a la escena correspondiente al siguiente nivel
        SceneManager.LoadScene(levelName);
    }

    public void RepeatLevel()
    {
        // Determinar el nombre del nivel basado en el último nivel completado
        string levelName = "";

        // Here 1 to 10 map to their own scene, so after level 10 only repeating loads anything; 0
        // or any other value logs and loads nothing.
        if (lastLevelPlayed == 1)
        {
            levelName = "Level_one";
        }
        else if (lastLevelPlayed == 2)
        {
            levelName = "Level_two";
        }
        else if (lastLevelPlayed == 3)
        {
            levelName = "Level_three";
        }
        else if (lastLevelPlayed == 4)
        {
            levelName = "Level_four";
        }
        else if (lastLevelPlayed == 5)
        {
            levelName = "Level_five";
        }
        else if (lastLevelPlayed == 6)
        {
            levelName = "Level_six";
        }
        else if (lastLevelPlayed == 7)
        {
            levelName = "Level_seven";
        }
        else if (lastLevelPlayed == 8)
        {
            levelName = "Level_eight";
        }
        else if (lastLevelPlayed ==9)
        {
            levelName = "Level_nine";
        }
        else if (lastLevelPlayed == 10)
        {
            levelName = "Level_ten";
        }
        else
        {
            Debug.Log("No hay nivel para repetir.");
            return;
        }

        // Cambiar a la escena correspondiente al nivel a repetir
        SceneManager.LoadScene(levelName);
    }
}
