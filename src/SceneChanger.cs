using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the named scene; meant for UI events that pass a scene name as a string.
/// </summary>
public class SceneChanger : MonoBehaviour
{
    public void ChangeScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
