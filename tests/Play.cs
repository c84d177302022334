using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds objects as a scene would and runs fixed frames; each test class starts the engine over.
/// </summary>
public abstract class Play
{
    public const float Step = 0.02f;

    protected Play()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }

    public static T New<T>(string name = "object") where T : Component, new() => new GameObject(name).AddComponent<T>();

    /// <summary>
    /// Runs one frame with those keys pressed and returns the active scene's name.
    /// </summary>
    public static string Frame(params KeyCode[] keys)
    {
        Engine.Frame(Step, keys);
        return SceneManager.GetActiveScene().name;
    }
}
