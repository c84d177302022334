/*
 * Checks the menu scripts: the AuthManager singleton and its PlayerPrefs-backed progress,
 * token-based scene changes, continuing or repeating from the saved level, and quitting. Every
 * scene change is read from the name the following Frame returns.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void AuthManager_KeepsTheFirstCopyAndReadsProgressFromPlayerPrefs()
    {
        AuthManager first = New<AuthManager>();
        AuthManager second = New<AuthManager>();
        Assert.Same(first, AuthManager.Instance);
        // The second copy is expected to be destroyed, and Unity's overloaded == treats a
        // destroyed object as null.
        Assert.True(second == null);

        // Play's constructor clears PlayerPrefs, so nothing is saved yet.
        Assert.Equal(0, first.GetLastCompletedLevel());
        first.SetLastCompletedLevel(2);
        Assert.Equal(2, PlayerPrefs.GetInt("LastCompletedLevel"));
        PlayerPrefs.SetInt("LastCompletedLevel", 3);
        // Progress is read from PlayerPrefs on each call, so an outside change shows at once.
        Assert.Equal(3, first.GetLastCompletedLevel());
    }

    [Fact]
    public void ConditionalSceneChanger_LoadsTheTargetOnlyWithAToken()
    {
        New<AuthManager>();
        ConditionalSceneChanger changer = New<ConditionalSceneChanger>();
        changer.TargetSceneIfAuthenticated = "OptionsMenu";
        changer.LoginScene = "Login";
        changer.ButtonText = changer.gameObject.AddComponent<TextMeshProUGUI>();
        Frame();
        Assert.Equal("Iniciar", changer.ButtonText.text);

        changer.ChangeSceneBasedOnAuth();
        // Without a token the login scene loads instead of the target.
        Assert.Equal("Login", Frame());
        AuthManager.Instance.SetJwtToken("token");
        changer.ChangeSceneBasedOnAuth();
        Assert.Equal("OptionsMenu", Frame());
    }

    [Fact]
    public void Level_Changer_ContinuesAndRepeatsFromTheSavedLevel()
    {
        New<AuthManager>().SetLastCompletedLevel(2);
        Level_Changer changer = New<Level_Changer>();
        Frame();
        changer.ChangeScene();
        // With level 2 saved, continuing loads the next level and repeating reloads the saved one.
        Assert.Equal("Level_three", Frame());
        changer.RepeatLevel();
        Assert.Equal("Level_two", Frame());

        // After the saved progress is deleted, a new changer's repeat is still expected to load
        // Level_two.
        PlayerPrefs.DeleteAll();
        changer = New<Level_Changer>();
        Frame();
        changer.ChangeScene();
        changer.RepeatLevel();
        Assert.Equal("Level_two", Frame());
    }

    [Fact]
    public void SceneChanger_LoadsTheNamedSceneAndExit_EndsTheRun()
    {
        New<SceneChanger>().ChangeScene("Register");
        Assert.Equal("Register", Frame());

        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        New<Exit>().ExitGame();
        // The handler is removed so it does not outlive this test.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }
}
