// Does the Unity editor's part for a terminal: builds each scene's objects with the values the
// Inspector would set, runs frames on the real clock, and turns typed lines into clicks, field
// values and keys. A line that is a button's label clicks it, "Field: value" fills a field, and
// in a level any other line is typed one key a frame, then Enter.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds all state as statics shared by the input loop, Handle, Show and Build; only the reader
/// task touches anything from another thread, and it touches only lines.
/// </summary>
public static class Program
{
    /// <summary>
    /// Filled by the reader task and drained by the main loop, hence the concurrent queue; a null
    /// entry marks the end of input.
    /// </summary>
    private static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    /// <summary>
    /// Keystrokes waiting to be sent, one per frame; while any remain no new line is taken, so a
    /// typed word finishes before the next command.
    /// </summary>
    private static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
    private static readonly List<Button> buttons = new List<Button>();
    /// <summary>
    /// Matched without regard to case, so "email: x" fills the Email field.
    /// </summary>
    private static readonly Dictionary<string, TMP_InputField> fields = new Dictionary<string, TMP_InputField>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Each watched text with the last value printed for it; null means nothing printed yet.
    /// </summary>
    private static readonly Dictionary<TMP_Text, string> shown = new Dictionary<TMP_Text, string>();
    /// <summary>
    /// Set only in level scenes; a non-null player is what makes Handle type a line as keys.
    /// </summary>
    private static Transform player, rival;
    private static TMP_Text palabra;
    /// <summary>
    /// Show calls since the last Build; the scene is listed when it reaches 1.
    /// </summary>
    private static int framesInScene;
    /// <summary>
    /// Game time at which to print the positions; 0 means none pending.
    /// </summary>
    private static float showPositionsAt;

    public static void Main()
    {
        bool running = true;
        // Application.Quit raises quitting, which ends the loop after the frame in progress.
        Application.quitting += () => running = false;
        // Lets LoadScene reject any other name with an error and keep the current scene.
        SceneManager.scenesInBuild = new[] { "MainMenu", "Login", "Register", "OptionsMenu", "Level_one", "Level_two", "Level_three", "WinScene", "LoseScene" };
        // Build runs inside the frame that applies a load, after the old scene's non-kept objects
        // are destroyed.
        SceneManager.sceneLoaded += Build;
        // ReadLine blocks, so it runs on a pool thread and frames keep running while no line
        // arrives.
        Task.Run(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Enqueue(line);
            // End of input is queued as null, so the loop stops only after the lines before it are
            // handled.
            lines.Enqueue(null);
        });

        // Made once here rather than in Build; it outlasts the first load only if marked with
        // DontDestroyOnLoad.
        new GameObject("AuthManager").AddComponent<AuthManager>();
        // Only queues the load; the first Engine.Frame applies it and runs Build.
        SceneManager.LoadScene("MainMenu");
        Stopwatch clock = Stopwatch.StartNew();
        double lastFrame = 0;
        while (running)
        {
            if (keys.Count == 0 && lines.TryDequeue(out string line))
            {
                if (line == null) break;
                Handle(line.Trim());
            }
            // About 30 frames a second; deltaTime uses the measured time, so game speed follows
            // the real clock whatever the sleep and frame take.
            Thread.Sleep(33);
            double now = clock.Elapsed.TotalSeconds;
            // One key per frame, so each keystroke is its own GetKeyDown: "hola" plus Enter takes
            // five frames.
            Engine.Frame((float)(now - lastFrame), keys.Count > 0 ? new[] { keys.Dequeue() } : new KeyCode[0]);
            lastFrame = now;
            Show();
        }
    }

    private static void Handle(string line)
    {
        // Buttons are tried first, by the text on their own object, so a line that is both a label
        // and a field entry clicks.
        Button button = buttons.FirstOrDefault(b => string.Equals(b.GetComponent<TMP_Text>().text, line, StringComparison.OrdinalIgnoreCase));
        // Only the first colon splits, so "Password: a:b" sets "a:b"; a line starting with a colon
        // is never a field entry.
        int colon = line.IndexOf(':');
        if (button != null)
        {
            button.onClick.Invoke();
        }
        else if (colon > 0 && fields.TryGetValue(line.Substring(0, colon).Trim(), out TMP_InputField field))
        {
            field.text = line.Substring(colon + 1).Trim();
        }
        else if (player != null)
        {
            // Lowercased, then anything but a to z and space is dropped: "¡Hola, Ñu!" becomes h,
            // o, l, a, space, u.
            foreach (char c in line.ToLower().Where(c => c == ' ' || (c >= 'a' && c <= 'z')))
            {
                // Relies on A to Z being consecutive in KeyCode: 'c' gives KeyCode.A + 2, which is
                // C.
                keys.Enqueue(c == ' ' ? KeyCode.Space : KeyCode.A + (c - 'a'));
            }
            // Enter ends every typed line, even one the filter left empty.
            keys.Enqueue(KeyCode.Return);
        }
        else
        {
            Console.WriteLine("No hay botón ni campo \"" + line + "\" en esta escena.");
        }
    }

    /// <summary>
    /// Lists the scene once its objects have started, prints each text that changed, and the
    /// positions once a finished word's slide is over or the next word is finished.
    /// </summary>
    private static void Show()
    {
        // Build sets the count to 0 inside a frame, so 1 is reached at the next frame's Show,
        // after Start has run on the new objects and could have set a label.
        if (framesInScene++ == 1)
        {
            Console.WriteLine("== " + SceneManager.GetActiveScene().name);
            if (buttons.Count > 0) Console.WriteLine("Botones: " + string.Join(" | ", buttons.Select(b => b.GetComponent<TMP_Text>().text)));
            if (fields.Count > 0) Console.WriteLine("Campos (Campo: valor): " + string.Join(", ", fields.Keys));
        }
        // Compared with the last printed value before the loop below updates it; the first word,
        // printed from null, does not count as finished.
        bool wordFinished = palabra != null && shown[palabra] != null && palabra.text != shown[palabra];
        // Checked before the reschedule below, so a word finished while positions are pending
        // prints them first; player is set whenever palabra is, the only way this gets scheduled.
        if (showPositionsAt > 0 && (wordFinished || Time.time >= showPositionsAt))
        {
            showPositionsAt = 0;
            Console.WriteLine("Jugador x = " + player.position.x.ToString("F2") + (rival != null ? ", rival x = " + rival.position.x.ToString("F2") : ""));
        }
        // A word finishing at time 4.0 prints positions at the first frame at 4.6 or later, or
        // sooner if the next word finishes first.
        if (wordFinished) showPositionsAt = Time.time + 0.6f;
        // Copied to a list because the loop writes to the dictionary it walks; a text still null
        // equals its null entry and is not printed.
        foreach (TMP_Text text in shown.Keys.Where(t => t.text != shown[t]).ToList())
        {
            Console.WriteLine(text.text);
            shown[text] = text.text;
        }
    }

    /// <summary>
    /// Builds the loaded scene's objects, as its scene file would.
    /// </summary>
    private static void Build(Scene scene)
    {
        // The old scene's objects are already destroyed here, so every registration goes and
        // pending keys are dropped rather than sent to the new scene.
        buttons.Clear();
        fields.Clear();
        shown.Clear();
        keys.Clear();
        (player, rival, palabra, framesInScene, showPositionsAt) = (null, null, null, 0, 0);
        switch (scene.name)
        {
            case "MainMenu":
                // Created with an empty label and its TMP_Text handed over as ButtonText, so
                // whatever text it gets there is what a typed line must match.
                ConditionalSceneChanger start = AddButton("").gameObject.AddComponent<ConditionalSceneChanger>();
                (start.TargetSceneIfAuthenticated, start.LoginScene, start.ButtonText) = ("OptionsMenu", "Login", start.GetComponent<TMP_Text>());
                start.GetComponent<Button>().onClick.AddListener(start.ChangeSceneBasedOnAuth);
                AddSceneButton("Registro", "Register");
                AddQuitButton();
                break;
            case "Login":
                // The button is only handed to Login; no listener is added here, so a click does
                // only what Login hooks up.
                Login login = new GameObject("Login").AddComponent<Login>();
                (login.EmailInput, login.PasswordInput, login.LoginButton) = (AddField("Email"), AddField("Password"), AddButton("Entrar"));
                AddSceneButton("Registro", "Register");
                break;
            case "Register":
                Register register = new GameObject("Register").AddComponent<Register>();
                (register.usernameInput, register.emailInput) = (AddField("Usuario"), AddField("Email"));
                (register.passwordInput, register.confirmPasswordInput, register.registerButton) = (AddField("Password"), AddField("Confirmar"), AddButton("Registrarse"));
                AddSceneButton("Login", "Login");
                break;
            case "OptionsMenu":
                AddSceneButton("Nivel 1", "Level_one");
                AddSceneButton("Nivel 2", "Level_two");
                AddSceneButton("Nivel 3", "Level_three");
                AddLevelChangerButtons();
                AddQuitButton();
                break;
            case "Level_one":
                Level_one one = AddPlayer<Level_one>();
                (one.palabra, one.typedTextDisplay, one.typingSpeedDisplay) = (AddText(), AddText(), AddText());
                First_rival first = new GameObject("Rival").AddComponent<First_rival>();
                (first.player, first.transform.position, rival) = (player, new Vector3(-1, 1, 0), first.transform);
                palabra = one.palabra;
                break;
            case "Level_two":
                Level_two two = AddPlayer<Level_two>();
                (two.palabra, two.typedTextDisplay, two.typingSpeedDisplay) = (AddText(), AddText(), AddText());
                palabra = two.palabra;
                break;
            case "Level_three":
                Level_three three = AddPlayer<Level_three>();
                (three.palabra, three.typedTextDisplay, three.typingSpeedDisplay) = (AddText(), AddText(), AddText());
                palabra = three.palabra;
                break;
            default:
                AddLevelChangerButtons();
                AddSceneButton("Menu", "OptionsMenu");
                AddQuitButton();
                break;
        }
    }

    private static T AddPlayer<T>() where T : MonoBehaviour, new()
    {
        // The Renderer goes on first because AddComponent runs Awake at once.
        GameObject background = new GameObject("Fondo");
        background.AddComponent<Renderer>();
        background.AddComponent<FondoMovimiento>();
        // The level script sits on the player object, so its transform is the position Show
        // prints.
        T level = new GameObject("Jugador").AddComponent<T>();
        player = level.transform;
        return level;
    }

    private static TextMeshProUGUI AddText()
    {
        TextMeshProUGUI text = new GameObject("Texto").AddComponent<TextMeshProUGUI>();
        // Registered with null so its first text, once set, is printed.
        shown[text] = null;
        return text;
    }

    private static TMP_InputField AddField(string name)
    {
        return fields[name] = new GameObject(name).AddComponent<TMP_InputField>();
    }

    private static Button AddButton(string label)
    {
        GameObject gameObject = new GameObject(label);
        // Handle and Show read the label from this TMP_Text on the button's own object.
        gameObject.AddComponent<TextMeshProUGUI>().text = label;
        Button button = gameObject.AddComponent<Button>();
        buttons.Add(button);
        return button;
    }

    private static void AddSceneButton(string label, string sceneName)
    {
        Button button = AddButton(label);
        SceneChanger changer = button.gameObject.AddComponent<SceneChanger>();
        button.onClick.AddListener(() => changer.ChangeScene(sceneName));
    }

    private static void AddQuitButton()
    {
        Button button = AddButton("Salir");
        button.onClick.AddListener(button.gameObject.AddComponent<Exit>().ExitGame);
    }

    private static void AddLevelChangerButtons()
    {
        Level_Changer changer = new GameObject("Level_Changer").AddComponent<Level_Changer>();
        AddButton("Continuar").onClick.AddListener(changer.ChangeScene);
        AddButton("Repetir").onClick.AddListener(changer.RepeatLevel);
    }
}
