/*
 * Sends the player to one of two inspector-named scenes depending on whether AuthManager holds a
 * token, and labels its button on Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ConditionalSceneChanger : MonoBehaviour
{
    public string TargetSceneIfAuthenticated;
    public string LoginScene;
    public TMP_Text ButtonText;

    public void ChangeSceneBasedOnAuth()
    {
        // A missing AuthManager and a null or empty token both count as logged out and lead to
        // LoginScene.
        if (AuthManager.Instance != null && !string.IsNullOrEmpty(AuthManager.Instance.GetJwtToken()))
        {
            Debug.Log("Token encontrado. Redirigiendo a la escena: " + TargetSceneIfAuthenticated);
            SceneManager.LoadScene(TargetSceneIfAuthenticated);
        }
        else
        {
            Debug.Log("Token no encontrado. Redirigiendo a la escena de login: " + LoginScene);
            SceneManager.LoadScene(LoginScene);
        }
    }

    private void Start()
    {
        // Asigna el título del botón en Unity
        if (ButtonText != null)
        {
            ButtonText.text = "Iniciar";
        }
    }
}
