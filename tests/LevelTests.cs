/*
 * Plays each level scene on simulated frames and checks how it ends, what it saves and how its
 * sprite, typed-text label, rival and scrolling background respond. Type turns characters into key
 * presses, one per frame, and PlayToTheEnd keeps typing the word the level's label shows until a
 * frame reports a scene. The tests expect progress to be saved through AuthManager.Instance, so
 * the level tests create one before the level script.
 */
using System;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the levels with keys pressed one a frame, the player's object carrying the level script
/// and the rival pointing at it, as in level one's scene.
/// </summary>
public class LevelTests : Play
{
    /// <summary>
    /// Presses the text's keys one a frame; returns the active scene after the last one.
    /// </summary>
    private static string Type(string text)
    {
        string scene = null;
        // A space becomes KeyCode.Space, and any other character is parsed case-insensitively as a
        // key name, so 's' presses KeyCode.S; empty text runs no frame and returns null.
        foreach (char c in text) scene = Frame(c == ' ' ? KeyCode.Space : Enum.Parse<KeyCode>(c.ToString(), true));
        return scene;
    }

    /// <summary>
    /// Types the word that the level's label shows.
    /// </summary>
    private static string TypeShownWord(TMP_Text palabra) => Type(palabra.text.Substring("Escribe: ".Length));

    /// <summary>
    /// Types each word shown after idling idleFrames, until the level loads another scene.
    /// </summary>
    private static (string scene, int words) PlayToTheEnd(TextMeshProUGUI palabra, int idleFrames)
    {
        (string scene, int words) played = (null, 0);
        // The cap of 100 words stops a level that never loads another scene from looping forever.
        while (played.scene == null && played.words < 100)
        {
            for (int i = 0; i < idleFrames; i++) Frame();
            // The count includes the word whose last frame loaded the scene, so a full level of 32
            // words returns 32.
            played = (TypeShownWord(palabra), played.words + 1);
        }
        return played;
    }

    private static void PlaysEveryWordFromTheFirstAndWins<T>(string firstWord, int wordCount, int level) where T : MonoBehaviour, new()
    {
        New<AuthManager>();
        // The dynamic variable lets palabra be set on any level type without a shared base class.
        dynamic script = New<T>("Jugador");
        TextMeshProUGUI palabra = New<TextMeshProUGUI>();
        script.palabra = palabra;
        // One frame first so the level can put its opening word on the label.
        Frame();
        Assert.Equal("Escribe: " + firstWord, palabra.text);
        // With no idle frames between words, every word is typed as fast as possible.
        Assert.Equal(("WinScene", wordCount), PlayToTheEnd(palabra, 0));
        Assert.Equal(level, AuthManager.Instance.GetLastCompletedLevel());
    }

    [Fact]
    public void Level_one_PlaysEveryWordFromTheFirstAndWins() => PlaysEveryWordFromTheFirstAndWins<Level_one>("sol", 32, 1);

    [Fact]
    public void Level_two_PlaysEveryWordFromTheFirstAndWins() => PlaysEveryWordFromTheFirstAndWins<Level_two>("pie", 36, 2);

    [Fact]
    public void Level_three_PlaysEveryWordFromTheFirstAndWins() => PlaysEveryWordFromTheFirstAndWins<Level_three>("amor", 38, 3);

    [Fact]
    public void Level_one_TypedSlowlyLosesAndStillSavesTheLevel()
    {
        New<AuthManager>();
        Level_one level = New<Level_one>();
        level.palabra = New<TextMeshProUGUI>();
        Frame();
        // 65 idle frames are 1.3 seconds at the 0.02 step before each word; the expected result is
        // LoseScene after all 32 words, with level one still saved.
        Assert.Equal(("LoseScene", 32), PlayToTheEnd(level.palabra, 65));
        Assert.Equal(1, AuthManager.Instance.GetLastCompletedLevel());
    }

    [Fact]
    public void Level_MovesTheSpriteRightForAFastWordAndLeftForASlowOneWithinItsLimits()
    {
        Level_one level = New<Level_one>();
        (level.palabra, level.minX, level.maxX) = (New<TextMeshProUGUI>(), 0f, 3f);
        Frame();
        // Limits are 0 and 3: two fast words are expected to reach 2 and then 3, and two slow ones
        // (110 frames, 2.2 seconds) to bring it back to 1 and then 0.
        foreach ((int idleFrames, float x) in new[] { (0, 2f), (0, 3f), (110, 1f), (110, 0f) })
        {
            for (int i = 0; i < idleFrames; i++) Frame();
            TypeShownWord(level.palabra);
            // 30 frames (0.6 seconds) give the sprite time to reach its new position before x is
            // checked.
            for (int i = 0; i < 30; i++) Frame();
            Assert.Equal(x, level.transform.position.x);
        }
    }

    [Fact]
    public void Level_BackspaceErasesEnterClearsAndSpaceAddsOneSpace()
    {
        Level_one level = New<Level_one>();
        level.typedTextDisplay = New<TextMeshProUGUI>();
        Frame();
        Type("sx");
        Frame(KeyCode.Backspace);
        Assert.Equal("Escribiendo: s", level.typedTextDisplay.text);
        Frame(KeyCode.Return);
        Assert.Equal("Escribiendo: ", level.typedTextDisplay.text);
        // The leading space is added after the prefix's own space, so the label shows two spaces
        // before "s".
        Type(" s");
        Assert.Equal("Escribiendo:  s", level.typedTextDisplay.text);
    }

    [Fact]
    public void First_rival_AimsAheadOfASlowPlayerAndBehindAFastOne()
    {
        Level_one player = New<Level_one>("Jugador");
        player.palabra = New<TextMeshProUGUI>();
        First_rival rival = New<First_rival>("Rival");
        (rival.player, rival.rivalSpeed, rival.positionAdjustmentSpeed) = (player.transform, 0f, 10f);
        rival.transform.position = new Vector3(-1, 0, 0);
        for (int i = 0; i < 50; i++) Frame();
        // After 50 frames (one second) with nothing typed, the rival is expected 2 units ahead of
        // the player.
        Assert.Equal(player.transform.position.x + 2, rival.transform.position.x, 0.01f);

        TypeShownWord(player.palabra);
        for (int i = 0; i < 50; i++) Frame();
        Assert.True(rival.transform.position.x < player.transform.position.x - 1.5f);
    }

    [Fact]
    public void FondoMovimiento_ScrollsTheTextureWithTime()
    {
        GameObject background = new GameObject("Fondo");
        Renderer renderer = background.AddComponent<Renderer>();
        FondoMovimiento fondo = background.AddComponent<FondoMovimiento>();
        for (int i = 0; i < 10; i++) Frame();
        Assert.Equal(Time.time * fondo.scrollSpeed, renderer.material.mainTextureOffset.x);
        // Guards against the first check passing only because both sides are zero.
        Assert.NotEqual(0f, renderer.material.mainTextureOffset.x);
    }
}
