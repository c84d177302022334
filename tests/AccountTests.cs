/*
 * Runs the Register and Login scripts end to end against the in-memory users API, which the static
 * constructor starts once on port 3000 for all tests. Each test's constructor sends console
 * output, and so Debug logs, to a buffer, makes an AuthManager and applies a load of the Login
 * scene. Helpers click a button and run frames until the expected log text or scene shows, then
 * the tests assert on the log, the stored token and the active scene.
 */
using System;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Signs up and logs in through the Register and Login scripts against the users API stand-in,
/// which these tests start on the port the scripts call.
/// </summary>
public class AccountTests : Play
{
    private readonly StringWriter log = new StringWriter();
    /// <summary>
    /// A fresh email per test, since the API keeps accounts for the whole run.
    /// </summary>
    private readonly string email = Guid.NewGuid() + "@correo.es";

    static AccountTests()
    {
        UsersApi.Start("3000");
    }

    public AccountTests()
    {
        Console.SetOut(log);
        Console.SetError(log);
        New<AuthManager>();
        SceneManager.LoadScene("Login");
        Frame();
    }

    private static TMP_InputField Field(string text)
    {
        TMP_InputField field = New<TMP_InputField>();
        field.text = text;
        return field;
    }

    /// <summary>
    /// Clicks the button, then runs frames until the condition holds or five seconds pass.
    /// </summary>
    private static void Click(Button button, Func<bool> until)
    {
        button.onClick.Invoke();
        // At most 500 frames with a 10 ms sleep, about five seconds, for the request to answer.
        for (int i = 0; i < 500 && !until(); i++)
        {
            Frame();
            Thread.Sleep(10);
        }
    }

    private void SignUp(string password, string confirmation, string expectedLog)
    {
        Register register = New<Register>();
        (register.usernameInput, register.emailInput) = (Field("ana"), Field(email));
        (register.passwordInput, register.confirmPasswordInput) = (Field(password), Field(confirmation));
        register.registerButton = New<Button>();
        // Runs Start on the new components before the click.
        Frame();
        Click(register.registerButton, () => log.ToString().Contains(expectedLog));
        Assert.Contains(expectedLog, log.ToString());
    }

    private Login LogIn(string password)
    {
        Login login = New<Login>();
        (login.EmailInput, login.PasswordInput, login.LoginButton) = (Field(email), Field(password), New<Button>());
        Frame();
        // Cleared so the wait and the asserts see only this attempt's output.
        log.GetStringBuilder().Clear();
        Click(login.LoginButton, () => log.ToString().Contains("Error al iniciar sesión") || SceneManager.GetActiveScene().name == "OptionsMenu");
        return login;
    }

    [Fact]
    public void Register_WithADifferentConfirmation_CreatesNoAccount()
    {
        SignUp("secreto", "secretp", "Las contraseñas no coinciden.");
        LogIn("secreto");
        // The API answers 401 for an email with no account.
        Assert.Contains("401", log.ToString());
        Assert.Null(AuthManager.Instance.GetJwtToken());
        Assert.Equal("Login", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Login_AfterRegister_KeepsTheTokenOnlyForTheRightPassword()
    {
        SignUp("secreto", "secreto", "Registro exitoso");
        LogIn("otro");
        Assert.Null(AuthManager.Instance.GetJwtToken());
        Assert.Equal("Login", SceneManager.GetActiveScene().name);

        LogIn("secreto");
        Assert.Equal("OptionsMenu", SceneManager.GetActiveScene().name);
        Assert.False(string.IsNullOrEmpty(AuthManager.Instance.GetJwtToken()));
    }
}
