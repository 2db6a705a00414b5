/*
 * Tests of the start menu's parts, each started through TestGame. Type turns key names into key
 * commands. SteamClient sets which DLCs the test's Steam client owns, and the DLC tests undo it in
 * finally so other tests start without DLCs. The tests cover the start animation, the secret key,
 * the supporter pack, options saved across a restart and camera zoom. Wall, loaded from Resources,
 * is added to the hidden or supporter tower lists as the tower each unlock is expected to give.
 */
using System;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestGame;

public class StartPartsTests
{
    /// <summary>
    /// The key sequence in full; partial or broken runs of it are typed in the tests.
    /// </summary>
    static readonly string[] SecretKey = { "UpArrow", "UpArrow", "DownArrow", "DownArrow", "LeftArrow", "RightArrow", "LeftArrow", "RightArrow", "B", "A" };

    /// <summary>
    /// Each name becomes a "key &lt;name&gt;" command played in order.
    /// </summary>
    static void Type(params string[] keys) => Play(Array.ConvertAll(keys, k => "key " + k));

    /// <summary>The test's own Steam client owns the DLCs (supporter and CeShi share app id 0 here); nothing else does.</summary>
    static void SteamClient(uint[] dlcs)
    {
        SteamAPI.testClientDlcs = dlcs;
        // A new SteamManager is created each time so it reads the value just set; null removes the
        // owned DLCs.
        new GameObject("SteamManager").AddComponent<SteamManager>();
    }

    /// <summary>
    /// The true argument also finds inactive objects; the first match is returned and it throws
    /// when none exists.
    /// </summary>
    static T Any<T>() where T : Object => (T)Object.FindObjectsOfType(typeof(T), true)[0];

    static GameObject Wall => Resources.Load<GameObject>("Towers/Wall");

    [Fact]
    public void TheStartAnimationShowsTheLogoAndFastAnimeModShortensItOnTheNextStart()
    {
        string dataDir = StartGame();
        FadeUI fade = Object.FindObjectOfType<FadeUI>();
        // On a first start the fade is fully opaque. By 2.5 s the logo shows, and by 6.1 s both
        // are hidden.
        Assert.Equal(1f, fade.fadeUI.GetComponent<CanvasGroup>().alpha);
        Engine.Run(2.5f);
        Assert.True(fade.fairyUI.gameObject.activeSelf);
        Assert.True(fade.fadeUI.gameObject.activeSelf);
        Engine.Run(3.6f);
        Assert.False(fade.fadeUI.gameObject.activeSelf);
        Assert.False(fade.fairyUI.gameObject.activeSelf);

        ModManager.Instance.SetModActive("Zenmetix_FastAnime", true);
        // Restart on the same folder, so the saved mod choice applies: at 1.5 s the fade is half
        // gone, there is no logo, and by 2.1 s it is closed.
        StartGame(dataDir: dataDir);
        fade = Object.FindObjectOfType<FadeUI>();
        Engine.Run(1.5f);
        Assert.Equal(0.5f, fade.fadeUI.GetComponent<CanvasGroup>().alpha, 1);
        Assert.False(fade.fairyUI.gameObject.activeSelf);
        Engine.Run(0.6f);
        Assert.False(fade.fadeUI.gameObject.activeSelf);
    }

    [Fact]
    public void TheSecretKeyGivesTheHiddenTowersOnlyWhenTypedWholeAfterLevel5SWithTheSupporterDLC()
    {
        SteamClient(new uint[] { 0 });
        try
        {
            StartGame();
            ConstManager.Instance.gameConstConfig.hideTowers.Add(Wall);
            GameDataManager.Instance.ClearLevel("Level 5-S", 0, Difficulty.Normal);

            // Three keys, a stray A, then the other seven: eleven keys that never contain the
            // whole sequence unbroken, so no tower is given.
            Type(SecretKey[..3]);
            Type("A");
            Type(SecretKey[3..]);
            Assert.DoesNotContain(Wall, GameDataManager.Instance.playerTowers);

            Type(SecretKey);
            Assert.Contains(Wall, GameDataManager.Instance.playerTowers);
        }
        finally
        {
            SteamClient(null);
        }
    }

    [Fact]
    public void WithoutTheSupporterDLCOrADemoBuildThePackTheTextTheSecretKeyAndTheDemoPanelStayLocked()
    {
        StartGame();
        // No SteamClient call here, so the supporter DLC is expected to be off.
        Assert.False(GameManager.Instance.SupporterDLC);
        ConstManager.Instance.gameConstConfig.hideTowers.Add(Wall);
        GameManager.Instance.supportTowers.Add(Wall);
        foreach (string level in new[] { "Level 2-8", "Level 5-8", "Level 5-S" })
            GameDataManager.Instance.ClearLevel(level, 0, Difficulty.Normal);
        Engine.Step();

        // Any is used because the text object is inactive.
        Assert.False(Any<SupporterText>().gameObject.activeSelf);
        Type(SecretKey);
        Assert.DoesNotContain(Wall, GameDataManager.Instance.playerTowers);
        Play("click StartButton", "wait 2");
        Assert.False(Any<SupporterPackButton>().gameObject.activeSelf);
        // Calling the hidden button's handler directly must still give nothing without the DLC.
        Any<SupporterPackButton>().Onclick();
        Assert.DoesNotContain(Wall, GameDataManager.Instance.playerTowers);
        Assert.False(Object.FindObjectOfType<TestPanel>().fadePanel.rectTransform.gameObject.activeSelf);
    }

    [Fact]
    public void TheSupporterPackGivesItsTowersAfterLevel2_8AndOpensTheSecretLevelAfter5_8()
    {
        SteamClient(new uint[] { 0 });
        try
        {
            StartGame();
            GameManager.Instance.supportTowers.Add(Wall);
            Play("click StartButton", "wait 2");
            // With the DLC but before 2-8 and 5-8 are cleared, the pack button stays hidden.
            Assert.False(Any<SupporterPackButton>().gameObject.activeSelf);

            GameDataManager.Instance.ClearLevel("Level 2-8", 0, Difficulty.Normal);
            GameDataManager.Instance.ClearLevel("Level 5-8", 0, Difficulty.Normal);
            // Going back to the menu and in again makes the map read the newly cleared levels.
            Play("click BackToMenuButton", "wait 2", "click StartButton", "wait 2");
            SupporterPackButton pack = Object.FindObjectOfType<SupporterPackButton>();
            Assert.Equal("Secret Level!!!", pack.text.text);
            Play("click SupporterPackButton", "wait 1");
            Assert.Contains(Wall, GameDataManager.Instance.playerTowers);
            // Clicking the pack gives its towers and opens the info panel on Level 5-S.
            Assert.StartsWith("Level 5-S", Object.FindObjectOfType<LevelInfoPanel>().panelTitle.text);
        }
        finally
        {
            SteamClient(null);
        }
    }

    [Fact]
    public void OptionsSetThroughThePanelAreReadBackAfterARestart()
    {
        string dataDir = StartGame();
        // Of each pair of toggles the one clicked is the choice: its group turns the other off.
        Play("click OptionsButton", "wait 1", "set Language 1", "set MusicVolume 3", "set SoundEffectVolume 5", "click DamageNumberOff",
            "set AutoBorderMoveOn true", "click OptionsPanel/Window/Window", "set Movement 2", "click CloseOptionsButton", "wait 1");

        // Restart on the same folder; the options are read from what the panel saved.
        StartGame(dataDir: dataDir);
        OpinionManager options = OpinionManager.Instance;
        // Language index 1 is expected to read back as ChineseS, and Movement 2 as RightButton.
        Assert.Equal(("ChineseS", 3, 5, false, true, DisplayMode.Window, MouseMovementMode.RightButton),
            (options.LanguageName, options.MusicVolume, options.SoundEffectVolume, options.UseDamageNumber, options.AutoBorderMove,
                options.DisplayMode, options.MovementMode));
    }

    [Fact]
    public void TheMouseWheelZoomsTheCameraInALevelWithinItsBounds()
    {
        StartGame();
        Play("call GameManager.LoadLevel Levels/Level1-1 0 false", "wait 3", "click PrepareStartButton", "wait 2");
        CameraController camera = CameraController.Instance;
        Assert.Equal(camera.targetSize, Camera.main.orthographicSize);

        // One scroll step zooms in by zoomSpeed.
        Play("scroll 1", "wait 1");
        Assert.Equal(camera.targetSize - camera.zoomSpeed, Camera.main.orthographicSize, 3);
        // Ten steps would pass minZoom, so the size stops there.
        Play("scroll 10", "wait 1");
        Assert.Equal(camera.minZoom, Camera.main.orthographicSize, 3);
        // Minus ten clamps at maxZoom, and one step in then leaves maxZoom − zoomSpeed.
        Play("scroll -10", "scroll 1", "wait 2");
        Assert.Equal(camera.maxZoom - camera.zoomSpeed, Camera.main.orthographicSize, 3);
    }
}
