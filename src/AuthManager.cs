/*
 * Keeps one scene-persistent object holding the login token in memory and the last completed
 * level, which is also stored in PlayerPrefs. Awake keeps the first instance as Instance and
 * destroys later copies.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AuthManager : MonoBehaviour
{
    public static AuthManager Instance { get; private set; }
    public string JwtToken { get; private set; }
    public int LastCompletedLevel { get; private set; }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void SetJwtToken(string token)
    {
        JwtToken = token;
    }

    public string GetJwtToken()
    {
        return JwtToken;
    }

    public void SetLastCompletedLevel(int level)
    {
        LastCompletedLevel = level;
        PlayerPrefs.SetInt("LastCompletedLevel", level);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Rereads PlayerPrefs on each call and returns 0 when the key was never saved; until this or
    /// the setter runs, the property holds 0.
    /// </summary>
    public int GetLastCompletedLevel()
    {
        if (PlayerPrefs.HasKey("LastCompletedLevel"))
        {
            LastCompletedLevel = PlayerPrefs.GetInt("LastCompletedLevel");
        }
        else
        {
            LastCompletedLevel = 0;
        }
        return LastCompletedLevel;
    }
}
