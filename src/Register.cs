/*
 * Collects sign-up fields, checks that the two passwords match, then posts username, email and
 * password as JSON to the registration endpoint. The outcome is only logged; nothing changes scene
 * or stores data on success.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using System.Collections;

public class Register : MonoBehaviour
{
    public TMP_InputField usernameInput;
    public TMP_InputField emailInput;
    public TMP_InputField passwordInput;
    public TMP_InputField confirmPasswordInput;
    public UnityEngine.UI.Button registerButton;

    void Start()
    {
        registerButton.onClick.AddListener(OnRegisterClicked);
    }

    public void OnRegisterClicked()
    {
        string username = usernameInput.text;
        string email = emailInput.text;
        string password = passwordInput.text;
        string confirmPassword = confirmPasswordInput.text;

        // Verifica que las contraseñas coincidan
        if (password != confirmPassword)
        {
            // The comparison is exact and case-sensitive, and two empty fields match and still
            // send a request.
            Debug.LogError("Las contraseñas no coinciden.");
            return;
        }

        // Llamada al API para registrar al usuario
        StartCoroutine(RegisterRequest(username, email, password));
    }

    /// <summary>
    /// Runs as a coroutine so frames keep updating while the request is in flight; the using block
    /// disposes the request after its result is checked.
    /// </summary>
    IEnumerator RegisterRequest(string username, string email, string password)
    {
        // Datos que se enviarán en la solicitud
        string jsonData = JsonUtility.ToJson(new RegisterData
        {
            username = username,
            email = email,
            password = password
        });

        // Configuración de la solicitud a la API de registro
        using (UnityWebRequest www = new UnityWebRequest("http://localhost:3000/api/users/register", "POST"))
        {
            byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(jsonData);
            www.uploadHandler = new UploadHandlerRaw(bodyRaw);
            www.downloadHandler = new DownloadHandlerBuffer();
            // Declares the raw UTF-8 body as JSON.
            www.SetRequestHeader("Content-Type", "application/json");

            // Enviar la solicitud
            yield return www.SendWebRequest();

            // Verificar la respuesta
            if (www.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("Registro exitoso: " + www.downloadHandler.text);
            }
            else
            {
                // This branch covers connection, protocol and data-processing failures alike; only
                // the error text is logged and the user sees no on-screen message.
                Debug.LogError("Error al registrarse: " + www.error);
            }
        }
    }
}

/// <summary>
/// JsonUtility serializes these public fields, so their names become the JSON keys sent.
/// </summary>
[System.Serializable]
public class RegisterData
{
    public string username;
    public string email;
    public string password;
}
