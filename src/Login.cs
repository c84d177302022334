using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Sends email and password to the login service and keeps the returned session token.
/// </summary>
public class Login : MonoBehaviour
{
    // URL de la API para el inicio de sesión
    private string loginUrl = "http://localhost:3000/api/users/login"; // API de NodeJS

    // Campos de text para email y password
    public TMP_InputField EmailInput;
    public TMP_InputField PasswordInput;

    // Botón para iniciar sesión
    public UnityEngine.UI.Button LoginButton;

    // Inicializa los botones o funciones necesarias al inicio
    void Start()
    {
        // Asigna la función OnLoginButtonClicked al evento OnClick del botón
        LoginButton.onClick.AddListener(OnLoginButtonClicked);
    }

    // Esta función se llama cuando el botón es presionado
    public void OnLoginButtonClicked()
    {
        // Each click starts its own request; requests are not de-duplicated.
        StartCoroutine(LoginRequest());
    }

    // Coroutine para hacer la solicitud POST a la API
    IEnumerator LoginRequest()
    {
        // Obtener los valores de los campos de entrada en tiempo de ejecución
        string email = EmailInput.text;
        string password = PasswordInput.text;

        // Datos que se enviarán en el cuerpo de la solicitud
        LoginRequestData requestData = new LoginRequestData
        {
            email = email,
            password = password
        };

        // Convertir los datos a JSON
        string jsonData = JsonUtility.ToJson(requestData);

        // Configurar la solicitud POST
        using (UnityWebRequest request = new UnityWebRequest(loginUrl, "POST"))
        {
            // The body is sent raw as UTF-8 JSON, matching the Content-Type header set below.
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);
            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // Enviar la solicitud
            yield return request.SendWebRequest();

            // Verificar la respuesta
            if (request.result == UnityWebRequest.Result.Success)
            {
                Debug.Log("Inicio de sesión exitoso.");
                HandleLoginResponse(request.downloadHandler.text);
            }
            else
            {
                Debug.LogError("Error al iniciar sesión: " + request.error);
            }
        }
    }

    // Función para manejar la respuesta de la API y extraer el token
    void HandleLoginResponse(string jsonResponse)
    {
        // Deserializar la respuesta JSON
        LoginResponseData responseData = JsonUtility.FromJson<LoginResponseData>(jsonResponse);

        // An empty or missing token counts as failure even on a 2xx reply, and the service's
        // message is logged instead.
        if (!string.IsNullOrEmpty(responseData.token))
        {
            Debug.Log("Token recibido.");

            // Guardar el token en el AuthManager
            AuthManager.Instance.SetJwtToken(responseData.token);

            Debug.Log("Redirigiendo al menú principal...");
            // Change this scene name together with the scene list in Build Settings.
            SceneManager.LoadScene("OptionsMenu");
        }
        else
        {
            Debug.LogError("Error: " + responseData.message);
        }
    }

    // Clases auxiliares para manejar el JSON de entrada y salida
    [System.Serializable]
    public class LoginRequestData
    {
        public string email;
        public string password;
    }

    [System.Serializable]
    public class LoginResponseData
    {
        public string message;
        public string token;
    }
}
