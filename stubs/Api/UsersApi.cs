// Stand-in for the game's users web API: POST /api/users/register and POST /api/users/login on
// http://localhost:3000/ (the PORT setting changes the port), with the users kept in memory while
// it runs.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

public static class UsersApi
{
    private static readonly ConcurrentDictionary<string, string> passwords = new ConcurrentDictionary<string, string>();

    public static void Main()
    {
        string port = Environment.GetEnvironmentVariable("PORT") ?? "3000";
        Start(port);
        Console.WriteLine("Users API on http://localhost:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts answering requests on the port in the background.
    /// </summary>
    public static void Start(string port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (true) Answer(await listener.GetContextAsync());
        });
    }

    private static void Answer(HttpListenerContext context)
    {
        (int status, Dictionary<string, string> body) = Handle(context.Request);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        JsonSerializer.Serialize(context.Response.OutputStream, body);
        context.Response.Close();
    }

    private static (int, Dictionary<string, string>) Handle(HttpListenerRequest request)
    {
        string route = request.HttpMethod + " " + request.Url.AbsolutePath;
        if (route != "POST /api/users/register" && route != "POST /api/users/login")
        {
            return (404, Message("Ruta no encontrada"));
        }
        Dictionary<string, string> data;
        try
        {
            data = JsonSerializer.Deserialize<Dictionary<string, string>>(request.InputStream) ?? new Dictionary<string, string>();
        }
        catch (JsonException)
        {
            return (400, Message("JSON no válido"));
        }
        string email = data.GetValueOrDefault("email"), password = data.GetValueOrDefault("password");

        if (route == "POST /api/users/register")
        {
            if (string.IsNullOrEmpty(data.GetValueOrDefault("username")) || string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                return (400, Message("Faltan campos: username, email y password"));
            }
            return passwords.TryAdd(email, password)
                ? (201, Message("Usuario registrado"))
                : (400, Message("El email ya está registrado"));
        }
        if (email == null || !passwords.TryGetValue(email, out string kept) || kept != password)
        {
            return (401, Message("Email o contraseña incorrectos"));
        }
        Dictionary<string, string> answer = Message("Inicio de sesión correcto");
        answer["token"] = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
        return (200, answer);
    }

    private static Dictionary<string, string> Message(string text) => new Dictionary<string, string> { ["message"] = text };
}
