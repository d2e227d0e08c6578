/*
 * Drives the game end to end through the example host. The constructor resets the static state a
 * previous test may have left behind. Each test then loads the main menu and feeds the same action
 * lines Main reads from standard input, each followed by one frame. Assertions read the loaded
 * screen script through Host.screen, along with PlayerPrefs, the static flags and the console log.
 * The ad stubs, Debug.Log and the host's "scene" lines all land in that log, so counting its lines
 * tells how often a call happened. Parallel runs are turned off because every one of these is
 * process-wide static state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays from the main menu through the example host; static state is reset first.</summary>
public class GameTests
{
    /// <summary>
    /// Receives all console output of the test, since Console.SetOut points there; Logged searches
    /// it.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance per test, so this runs before each one. Scene objects need no
    /// reset here, because Host.Start asks for the menu and its first frame's FinishLoad clears
    /// GameObject.scene.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        GamePlayValues.isGamePaused = GamePlayValues.islevelCompleted = GamePlayValues.isLevelFailed = false;
        // Buttons is the declared starting mode, so the mode tests begin from the same state as a
        // fresh run.
        GamePlayValues.isButtonsConrtol = true;
        GamePlayValues.isSteeringConrtol = GamePlayValues.isAccelerometerConrtol = false;
        Time.timeScale = 1;
        AudioListener.pause = false;
        // Without this the flag stays true from an earlier test, and the selection screen's single
        // AdMob load that the tests count would not happen.
        AdsManager.admobInterstitialLoaded = false;
        Application.quitRequested = false;
        // Redirected last, so the log holds only this test's output.
        Console.SetOut(log);
    }

    /// <summary>
    /// Host.Start loads UIMainMenu and runs its Build, Start and Update before any action is sent.
    /// </summary>
    static void Start(params string[] actions)
    {
        Host.Start();
        Run(actions);
    }

    /// <summary>
    /// Each Host.Act runs one frame after its action, and a scene asked for during the action is
    /// built at the start of that frame. After an action that loads a scene, Host.screen is
    /// therefore already the new scene's script.
    /// </summary>
    static void Run(params string[] actions)
    {
        foreach (var action in actions) Host.Act(action);
    }

    /// <summary>
    /// Seeds unlockedLevels first so that pick n is unlocked; a locked pick makes Next do nothing.
    /// For example, PlayLevel(2, 2) ends with the HUD of Level2 loaded.
    /// </summary>
    static void PlayLevel(int n, int unlocked)
    {
        PlayerPrefs.SetInt("unlockedLevels", unlocked);
        Start("OnPlayClick", "OnLevelClick " + n, "OnNextClick");
    }

    /// <summary>
    /// Counts lines that contain the text, not occurrences. One Console.WriteLine is one line.
    /// </summary>
    int Logged(string text) { return log.ToString().Split('\n').Count(line => line.Contains(text)); }

    static int Pref(string key) { return PlayerPrefs.GetInt(key); }
    /// <summary>
    /// These casts throw unless the loaded scene's script has that type, so use each only while its
    /// scene is loaded.
    /// </summary>
    static UIMainMenu Menu { get { return (UIMainMenu)Host.screen; } }
    static UILevelSelection Selection { get { return (UILevelSelection)Host.screen; } }
    static UINController Hud { get { return (UINController)Host.screen; } }

    /// <summary>
    /// Host.Build parents Button1 to Button5 under levelsSelection in order, so level n is child n
    /// - 1. Each has a Lock child, active for n &gt; 1 at build, and a hidden Selected child.
    /// </summary>
    static GameObject LevelButton(int n, string child)
    {
        return Selection.levelsSelection.transform.GetChild(n - 1).FindChild(child).gameObject;
    }

    /// <summary>The pause panel's button; the steering wheel of that name was made before it.</summary>
    static Button PauseButton(string name) { return GameObject.scene.Last(o => o.name == name).GetComponent<Button>(); }

    // Main menu

    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void OpeningRestoresTimeShowsHeyzapAndSetsTheListenerFromMusicValue(int music, bool paused)
    {
        // Both values start opposite to what is expected, so the asserts show the menu set them
        // rather than leaving defaults.
        Time.timeScale = 0;
        AudioListener.pause = !paused;
        PlayerPrefs.SetInt("MusicValue", music);
        Start();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(paused, AudioListener.pause);
        Assert.Equal(1, Logged("showHeyzapIntrestitial"));
    }

    [Fact]
    public void EscapeOrExitShowsThePromptNoGoesBackYesQuits()
    {
        // Escape is held for one frame only: Act clears Input.heldKey after the frame.
        Start("Escape");
        Assert.False(Menu.gamePanel.activeSelf);
        Assert.True(Menu.exitPanel.activeSelf);
        Run("OnNoClick");
        Assert.True(Menu.gamePanel.activeSelf);
        Assert.False(Menu.exitPanel.activeSelf);
        Run("OnExitClick");
        Assert.True(Menu.exitPanel.activeSelf);
        Assert.Equal(3, Logged("showHeyzapIntrestitial"));
        Run("OnYesClick");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SoundFlipsMusicValueAndUpdateKeepsTheIconForZeroAndOneOnly()
    {
        Start("OnSoundClick");
        Assert.Equal(1, Pref("MusicValue"));
        Assert.False(Menu.soundImg.activeSelf);
        Run("OnSoundClick");
        Assert.Equal(0, Pref("MusicValue"));
        Assert.True(Menu.soundImg.activeSelf);
        // "set" also goes through Act, so a frame follows and the menu's Update reacts to the
        // changed pref.
        Run("set MusicValue 1");
        Assert.False(Menu.soundImg.activeSelf);
        // With MusicValue at 2, a click is expected to leave the value at 2 and the icon hidden.
        Run("set MusicValue 2", "OnSoundClick");
        Assert.Equal(2, Pref("MusicValue"));
        Assert.False(Menu.soundImg.activeSelf);
    }

    [Fact]
    public void PlayOpensLevelSelectionAndRemoveAdsReloadsTheMenu()
    {
        Start("OnRemoveAdsClick");
        // One line from the start, one from the reload.
        Assert.Equal(2, Logged("scene UIMainMenu"));
        Run("OnPlayClick");
        Assert.IsType<UILevelSelection>(Host.screen);
    }

    [Fact]
    public void MoreGamesOpensThePublishersStoreSearchFromMenuAndHud()
    {
        Start("OnMoreGamesClick", "OnPlayClick", "OnLevelClick 1", "OnNextClick", "OnMoreGamesClick");
        Assert.Equal(2, Logged("OpenURL market://search?q=pub:Example Studio"));
    }

    // Level selection

    [Fact]
    public void OpeningSeedsOneLevelUnlocksButtonsAndLoadsAdMobOnlyOnce()
    {
        Start();
        // Zeroed after the menu's frame, so only the selection screen can restore it.
        Time.timeScale = 0;
        Run("OnPlayClick");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Pref("unlockedLevels"));
        Assert.True(LevelButton(2, "Lock").activeSelf);
        // OnCareerClick reloads the selection, whose Start reads the new count: levels 4 and 5
        // stay locked.
        Run("set unlockedLevels 3", "OnCareerClick");
        Assert.Equal(new[] { false, false, false, true, true }, Enumerable.Range(1, 5).Select(n => LevelButton(n, "Lock").activeSelf));
        Assert.Equal(2, Logged("ShowUnityVideo"));
        // The loaded flag stays true after the first opening, so the second opening loads no
        // interstitial.
        Assert.Equal(1, Logged("loadAdmobIntrestitial"));
    }

    [Fact]
    public void PickMovesTheHighlightAndOnlyAnUnlockedPickIsStored()
    {
        PlayerPrefs.SetInt("unlockedLevels", 2);
        Start("OnPlayClick", "OnLevelClick 2");
        Assert.True(LevelButton(2, "Selected").activeSelf);
        Assert.Equal(2, Pref("levelNumber"));
        // With two levels unlocked, level 4 is locked: the highlight moves but levelNumber keeps
        // 2.
        Run("OnLevelClick 4");
        Assert.True(LevelButton(4, "Selected").activeSelf);
        Assert.False(LevelButton(2, "Selected").activeSelf);
        Assert.Equal(2, Pref("levelNumber"));
    }

    [Fact]
    public void NextClearsTheFlagsShowsLoadingAndLoadsThePickedLevel()
    {
        PlayerPrefs.SetInt("unlockedLevels", 2);
        Start("OnPlayClick", "OnLevelClick 2");
        // Taken before Next, because after the load Host.screen is the HUD and the Selection cast
        // would throw.
        var loadingScreen = Selection.loadingScreen;
        // All three flags are raised so the assert can show that Next clears each of them.
        GamePlayValues.isGamePaused = GamePlayValues.islevelCompleted = GamePlayValues.isLevelFailed = true;
        Run("OnNextClick");
        Assert.True(loadingScreen.activeSelf);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.False(GamePlayValues.isGamePaused || GamePlayValues.islevelCompleted || GamePlayValues.isLevelFailed);
    }

    [Fact]
    public void NextWithoutAnUnlockedPickDoesNothing()
    {
        // The opening seeded unlockedLevels to 1, so level 3 is locked.
        Start("OnPlayClick", "OnLevelClick 3", "OnNextClick");
        Assert.Equal("UILevelSelection", Application.loadedLevelName);
        Assert.False(Selection.loadingScreen.activeSelf);
    }

    [Fact]
    public void BackCareerAndFreeModeLoadTheirScenes()
    {
        Start("OnPlayClick", "OnBackClick");
        Assert.IsType<UIMainMenu>(Host.screen);
        Run("OnPlayClick", "OnCareerClick");
        // Three selection loads: the first Play, the second Play, and the Career reload.
        Assert.Equal(3, Logged("scene UILevelSelection"));
        Run("OnFreeModeClick");
        Assert.Equal("FreeMode", Application.loadedLevelName);
        Assert.IsType<UINController>(Host.screen);
    }

    [Fact]
    public void IconsOneToFiveOpenTheirStorePagesAndNoOther()
    {
        // 0 and 6 fall outside 1 to 5 and are expected to open nothing.
        Start("OnPlayClick", "OnImageClicked 0", "OnImageClicked 6");
        Assert.Equal(0, Logged("OpenURL"));
        Run("OnImageClicked 1", "OnImageClicked 2", "OnImageClicked 3", "OnImageClicked 4", "OnImageClicked 5");
        // Distinct requires five different store pages, not one page five times.
        Assert.Equal(5, log.ToString().Split('\n').Distinct().Count(line => line.StartsWith("OpenURL market://details?id=")));
    }

    // In-game HUD

    [Fact]
    public void OpeningShowsTheScoreRestoresTimeAndLoadsTheAds()
    {
        PlayerPrefs.SetInt("GameScore", 42);
        // Raised first so the assert shows the HUD clears it.
        Parking.isRotate = true;
        Start("OnPlayClick", "OnLevelClick 1");
        Time.timeScale = 0;
        Run("OnNextClick");
        Assert.Equal("42", Hud.scoreText.text);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Parking.isRotate);
        // Find returns the first active object of that name; Siren1 is built active and only its
        // AudioSource is disabled.
        Assert.Same(GameObject.Find("Siren1"), Hud.Siren);
        Assert.Equal(1, Logged("loadChartboostIntrestitial"));
        Assert.Equal(1, Logged("showAdmobIntrestitial"));
        // The HUD loads one on top of the selection screen's one.
        Assert.Equal(2, Logged("loadAdmobIntrestitial"));
    }

    [Fact]
    public void ClosingTheIntroRevealsTheTimerAndTheButtonControls()
    {
        PlayLevel(1, 1);
        Run("OnPanelCrossDown");
        Assert.False(Hud.StatementPanel.activeSelf);
        // Build hides these. Steering stays hidden because buttons mode is the default.
        Assert.All(new[] { Hud.timeController, Hud.Accel, Hud.LeftTurn, Hud.RightTurn, Hud.Brake }, o => Assert.True(o.activeSelf));
        Assert.False(Hud.Steering.activeSelf);
    }

    [Fact]
    public void PauseOpensThePanelOnceAndResumeClearsOnlyThePause()
    {
        PlayLevel(1, 1);
        // The score is set before pausing, so the paused text reads 7.
        Run("set GameScore 7", "OnPauseClick");
        // One from the HUD opening, one from the pause.
        Assert.Equal(2, Logged("showAdmobIntrestitial"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("7", Hud.pausedScoreText.text);
        Assert.False(Hud.gamePlay.activeSelf);
        Assert.True(Hud.gamePaused.activeSelf);
        // Buttons mode is active, so its button is disabled.
        Assert.False(PauseButton("Buttons").interactable);
        Assert.True(PauseButton("Steering").interactable);
        // The text stays 7, so resuming does not refill it.
        Run("set GameScore 9", "OnResumeClick");
        Assert.Equal("7", Hud.pausedScoreText.text);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Hud.gamePaused.activeSelf);
        Assert.True(Hud.gamePlay.activeSelf);
        Assert.False(GamePlayValues.isGamePaused);
        // A failure while paused shows its panel on resume, so resume clears only the pause.
        Run("OnPauseClick", "fail", "OnResumeClick");
        Assert.True(Hud.levelFailed.activeSelf);
    }

    [Fact]
    public void CompletingStoresAndUnlocksTheNextLevelAndNextLoadsIt()
    {
        PlayLevel(2, 2);
        // The score changes after completion, yet the text stays 5 and Chartboost shows once, so
        // the panel is filled a single time.
        Run("set GameScore 5", "complete", "set GameScore 6");
        Assert.Equal(1, Logged("showChartboostIntrestitial"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("5", Hud.completedScoreText.text);
        Assert.True(Hud.levelCompleted.activeSelf);
        // Level 2 done: levelNumber becomes 2 + 1 = 3 and unlockedLevels is raised to 3.
        Assert.Equal(3, Pref("levelNumber"));
        Assert.Equal(3, Pref("unlockedLevels"));
        Run("OnNextClick");
        Assert.Equal("Level3", Application.loadedLevelName);
        Assert.False(GamePlayValues.islevelCompleted);
    }

    [Fact]
    public void UnlockedLevelsAreNeverLoweredAndLevelSixGoesBackToThree()
    {
        // With 4 unlocked, completing level 1 gives levelNumber 2 but keeps unlockedLevels at 4.
        // Completing level 5 would give 6, and level 3 is expected instead.
        PlayLevel(1, 4);
        Run("complete");
        Assert.Equal(2, Pref("levelNumber"));
        Assert.Equal(4, Pref("unlockedLevels"));
        PlayLevel(5, 5);
        Run("complete", "OnNextClick");
        Assert.Equal(3, Pref("levelNumber"));
        Assert.Equal("Level3", Application.loadedLevelName);
    }

    [Fact]
    public void FailingOpensThePanelOnceAndRestartReloadsTheLevelWithTheFlagsCleared()
    {
        PlayLevel(2, 2);
        Run("set GameScore 3", "fail", "set GameScore 4");
        Assert.Equal(1, Logged("showChartboostIntrestitial"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("3", Hud.failedScoreText.text);
        Assert.True(Hud.levelFailed.activeSelf);
        // Pause and completion are raised too, to show that restart clears all three flags.
        GamePlayValues.isGamePaused = GamePlayValues.islevelCompleted = true;
        Run("OnRestartClick");
        // One line from PlayLevel, one from the restart.
        Assert.Equal(2, Logged("scene Level2"));
        Assert.False(GamePlayValues.isGamePaused || GamePlayValues.islevelCompleted || GamePlayValues.isLevelFailed);
        Assert.False(Hud.levelFailed.activeSelf);
    }

    [Fact]
    public void MenuLeavesThePausedLevelForTheMainMenu()
    {
        PlayLevel(1, 1);
        Run("OnPauseClick", "OnMenuClick");
        Assert.IsType<UIMainMenu>(Host.screen);
        Assert.False(GamePlayValues.isGamePaused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Logged("loadHeyzapIntrestitial"));
        // Level 1 completed, then menu, then free mode: the completed panel must be hidden, so the
        // flag is cleared on the way. unlockedLevels reads 2.
        Run("OnPlayClick", "OnLevelClick 1", "OnNextClick", "complete", "OnMenuClick", "OnPlayClick", "OnFreeModeClick");
        Assert.False(Hud.levelCompleted.activeSelf);
        Assert.Equal(2, Pref("unlockedLevels"));
    }

    [Fact]
    public void ControlModesAreExclusiveAndSetTheControlsAndThePauseButtons()
    {
        PlayLevel(1, 1);
        Run("OnPanelCrossDown", "OnPauseClick", "OnSteeringControlClick");
        AssertMode(false, true, false);
        Run("OnAccelerometerControlClick");
        AssertMode(false, false, true);
        Run("OnButtonControlClick");
        AssertMode(true, false, false);
    }

    /// <summary>
    /// Checks the three exclusive flags at once, the HUD controls of each mode, and that the pause
    /// button of the active mode is the one disabled.
    /// </summary>
    static void AssertMode(bool buttons, bool steering, bool accelerometer)
    {
        Assert.Equal((buttons, steering, accelerometer),
            (GamePlayValues.isButtonsConrtol, GamePlayValues.isSteeringConrtol, GamePlayValues.isAccelerometerConrtol));
        Assert.Equal(buttons, Hud.LeftTurn.activeSelf && Hud.RightTurn.activeSelf);
        Assert.Equal(steering, Hud.Steering.activeSelf);
        Assert.Equal(!buttons, PauseButton("Buttons").interactable);
        Assert.Equal(!steering, PauseButton("Steering").interactable);
    }

    [Fact]
    public void CameraStepsThroughFourPresetsAndWraps()
    {
        // Five clicks over four presets: the fifth equals the first, showing the wrap.
        PlayLevel(1, 1);
        var seen = Enumerable.Range(0, 5).Select(_ =>
        {
            Run("OnCameraClick");
            return (Hud.vc.distance, Hud.vc.height, Hud.vc.Angle, Hud.vc.yRotation);
        }).ToList();
        // The tuples are compared exactly, so the floats must match the presets bit for bit.
        Assert.Equal(new[] { (7.73f, 0.5f, 22.9f, 90f), (7.73f, 0.5f, 22.9f, -90f), (11.19f, 2.3f, 10.3f, 180f),
            (9.4f, 0.5f, 22.9f, 0f), (7.73f, 0.5f, 22.9f, 90f) }, seen);
    }

    [Fact]
    public void SoundFlipsMusicValueAndTheIconFollows()
    {
        PlayLevel(1, 1);
        Run("OnSoundClick");
        Assert.Equal(1, Pref("MusicValue"));
        Assert.False(Hud.soundImg.activeSelf);
        Run("OnSoundClick");
        Assert.Equal(0, Pref("MusicValue"));
        Assert.True(Hud.soundImg.activeSelf);
    }

    [Fact]
    public void FireTurnsTheWaterOnWhileHeld()
    {
        PlayLevel(1, 1);
        Run("OnFireClickDown");
        // pressed is static on UINController, so it is read without an instance.
        Assert.True(UINController.pressed && Hud.water.enableEmission);
        Run("OnFireClickUp");
        Assert.False(UINController.pressed || Hud.water.enableEmission);
    }

    [Fact]
    public void SirenTogglesTheSirensAudioSource()
    {
        PlayLevel(1, 1);
        // Taken while Level1 is loaded. Build starts the source disabled, so the first click
        // enables it.
        var siren = GameObject.Find("Siren1").GetComponent<AudioSource>();
        Run("OnSirenClick");
        Assert.True(siren.enabled);
        Run("OnSirenClick");
        Assert.False(siren.enabled);
    }

    [Fact]
    public void RespawnReloadsTheCurrentLevel()
    {
        PlayLevel(2, 2);
        // OnPanelCrossDown hides the intro, but the reload builds a fresh StatementPanel that is
        // active again.
        Run("OnPanelCrossDown", "fail", "OnRespawnClick");
        Assert.Equal(2, Logged("scene Level2"));
        Assert.True(Hud.StatementPanel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Hud.levelFailed.activeSelf);
    }
}
