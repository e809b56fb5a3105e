/*
 * Drives scene "Sample", as Program.Build makes it, through whole games: each test starts on a
 * freshly loaded scene after one frame, then calls GUIManager's button methods, runs frames and
 * checks panels, positions, the score text and the console lines that the engine, ad and sound
 * code print. Click calls a method and then runs one frame; Run steps frames until a game-time
 * limit or a condition is met. Time.time, PlayerPrefs and the scene list are static and never
 * reset, so tests run one at a time, measure time only from their own start, and see prefs left by
 * earlier tests.
 */
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time, each on scene "Sample" loaded afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each one reads only its own console output.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    static GUIManager Gui => GUIManager.Instance;
    /// <summary>
    /// Looks the player up each time, so after a reload it reaches the new one.
    /// </summary>
    static FPSInputControllerMobile Controls => GameObject.Find("Player").GetComponent<FPSInputControllerMobile>();

    public GameTests()
    {
        Console.SetOut(output);
        // Some tests pause with timeScale 0; without this reset, later tests would run frames in
        // which no game time passes.
        Time.timeScale = 1;
        // Every launch starts with FirstTime 0, which the last quit stored.
        PlayerPrefs.SetInt("FirstTime", 0);
        Application.AddLevel("Sample", Program.Build);
        Application.LoadLevel("Sample");
        // One frame so every enabled behaviour has had Start before the test acts.
        Application.RunFrame();
    }

    static void Click(Action click)
    {
        click();
        Application.RunFrame();
    }

    // Runs frames for that many seconds, or until done, and returns the game time that took.
    static float Run(float seconds, Func<bool> done = null)
    {
        float from = Time.time;
        // At most seconds * 60 frames, e.g. Run(2) is 120; the condition is checked before each
        // frame, so one already met returns 0 at once, as does any run while timeScale is 0.
        for (int i = 0; i < seconds * Application.targetFrameRate && !(done?.Invoke() ?? false); i++)
            Application.RunFrame();
        // Summed floats drift a little, which is why callers compare these with ranges such as
        // 1.99..2.02.
        return Time.time - from;
    }

    static bool Whole(Vector3 v) => v.x % 1 == 0 && v.y % 1 == 0 && v.z % 1 == 0;

    static Hit_Normal[] Crows() => GameObject.FindObjectsOfType<Hit_Normal>();

    /// <summary>
    /// Uses activeSelf, so a panel counts as shown by its own flag, whatever its parent.
    /// </summary>
    static string Shown(params GameObject[] objects) => string.Join(",", objects.Where(o => o.activeSelf).Select(o => o.name));

    static string Panels() => Shown(Gui.MainScreen, Gui.SettingsScreen, Gui.LevelSelection, Gui.InstructionsScreen, Gui.ModelSelectionScreen, Gui.GameScreen, Gui.PauseScreen, Gui.QuitScreen, Gui.GameOverScreen);

    /// <summary>
    /// Only the shown level's Birds object is active, so this needs exactly one level shown.
    /// </summary>
    static GameObject PlacedCrow() => GameObject.FindObjectsOfType<BirdsAnimator>().Single().CrowObj;

    [Fact]
    public void OpensOnMainMenu()
    {
        Assert.Equal(GUIManager.MainStates.Main, Gui.currentState);
        Assert.Equal("MainScreen", Panels());
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTime", 0));
        Assert.Contains("ad: interstitial requested", output.ToString());
    }

    [Fact]
    public void MenusSwitchPanels()
    {
        Click(Gui.OnGameClicked);
        Assert.Equal("LevelSelection", Panels());
        // Set to 0 first so the assert checks that opening settings restores timeScale 1.
        Time.timeScale = 0;
        Click(Gui.OnSettingsClicked);
        Assert.Equal("SettingsScreen", Panels());
        Assert.Equal(1, Time.timeScale);
        Click(Gui.OnMainClicked);
        Assert.Equal("MainScreen", Panels());
    }

    [Fact]
    public void BackKeyOpensQuitDialog()
    {
        Click(Gui.OnGameClicked);
        Input.held.Add(KeyCode.Escape);
        Application.RunFrame();
        Input.held.Clear();
        Assert.Equal("QuitScreen", Panels());
        Assert.Contains("ad: interstitial shown", output.ToString());
        Click(Gui.OnNoClicked);
        Assert.Equal("MainScreen", Panels());
        Gui.OnQuit();
        Assert.Equal(0, PlayerPrefs.GetInt("FirstTime", 1));
    }

    [Fact]
    public void ChoosingALevelStartsTheGame()
    {
        foreach ((Action<GUIManager> choose, string level) in new (Action<GUIManager>, string)[] { (g => g.OnDesertlvl(), "DesertLvl"), (g => g.OnVillagelvel(), "VillageLvl"), (g => g.OnNaturelvl(), "NatureLvl") })
        {
            // Reloaded for each level, since the previous pass left its level shown and the game
            // running.
            Application.LoadLevel("Sample");
            Click(Gui.OnGameClicked);
            Time.timeScale = 0;
            Click(() => choose(Gui));
            Assert.Equal(level, Shown(Gui.DesertLvl, Gui.VillageLvl, Gui.NatureLvl));
            Assert.True(Controls.enabled);
            Assert.Equal("GameScreen", Panels());
            Assert.Equal(1, Time.timeScale);
        }
        Assert.Contains("ad: banner", output.ToString());
    }

    [Fact]
    public void BirdsAnimatorSpawnsCrowsThatFlyAwayAndGo()
    {
        Click(Gui.OnDesertlvl);
        // Two crows means the placed one plus the first spawn, about 2 s in.
        Assert.InRange(Run(100, () => Crows().Length == 2), 1.99f, 2.02f);
        GameObject crow = Crows().Last().gameObject;
        Vector3 start = crow.transform.position;
        Assert.InRange(start.x, -20, 15);
        Assert.InRange(start.y, 2, 3);
        Assert.InRange(start.z, -15, -6);
        Assert.True(Whole(start));
        // The third crow comes about 5.5 s after the second.
        Assert.InRange(Run(100, () => Crows().Length == 3), 5.49f, 5.52f);
        Assert.Equal("fly", crow.GetComponent<Animation>().clip);
        Assert.True(crow.transform.position.z > start.z);
        Assert.Equal(start.x, crow.transform.position.x);
        // 29 s of frames, checking every frame that no crow gets past z 40.
        for (int i = 0; i < 29 * Application.targetFrameRate; i++)
        {
            Application.RunFrame();
            Assert.All(Crows(), c => Assert.True(c.transform.position.z <= 40));
        }
        Assert.True(crow == null);
        // One line for each crow gone and one from BirdsAnimator for its own, not one every frame.
        Assert.InRange(output.ToString().Split("Due.to.distance").Length - 1, 3, 4);
    }

    [Fact]
    public void VillageCrowSpawnsACopyThatSpawnsInTurn()
    {
        Click(Gui.OnVillagelvel);
        Vector3 start = GameObject.FindObjectsOfType<CrowController>().Single().transform.position;
        // The copy appears about 5 s after the level starts.
        Assert.InRange(Run(100, () => GameObject.FindObjectsOfType<CrowController>().Length == 2), 4.99f, 5.02f);
        // FindObjectsOfType follows the scene list's order, so the original comes first and the
        // copy, added later, second.
        CrowController[] crows = GameObject.FindObjectsOfType<CrowController>();
        Assert.True(crows[0].transform.position.x > start.x && crows[0].transform.position.z > start.z);
        Vector3 copy = crows[1].transform.position;
        Assert.InRange(copy.x, 10, 14);
        Assert.InRange(copy.y, 2, 3);
        Assert.InRange(copy.z, 1, 11);
        Assert.True(Whole(copy));
        Run(5.1f);
        // 5.1 s later the copy has made a crow of its own.
        Assert.Equal(3, GameObject.FindObjectsOfType<CrowController>().Length);
        Assert.True(crows[1].transform.position.z > copy.z);
    }

    [Fact]
    public void NatureBoxesLogThenDestroyACrow()
    {
        Click(Gui.OnNaturelvl);
        GameObject crow = PlacedCrow();
        // The placed crow starts at z 0; the cube lies at z 15 and the destroyer box at z 20.
        Run(18);
        Assert.Contains("CUUUUUUUUUUUUBBBBEEE", output.ToString());
        Assert.True(crow != null);
        Run(2);
        Assert.True(crow == null);
    }

    [Fact]
    public void HitCrowScoresOnceFallsAndGoes()
    {
        Click(Gui.OnDesertlvl);
        Run(1);
        GameObject crow = PlacedCrow();
        Vector3 hitAt = crow.transform.position;
        // Click calls OnShoot before its frame runs, so the crow is still where Aim pointed.
        Program.Aim(hitAt);
        // Once per tap even with no wait between shots.
        Gui.gunhandle.Gun.FireRate = 0;
        Click(Gui.OnShoot);
        Run(0.5f);
        Assert.Equal("Score 10", Gui.Score.text);
        Assert.Equal("groundedDeath", crow.GetComponent<Animation>().clip);
        Assert.Contains("sound: HitSound", output.ToString());
        Assert.Contains("sound: CrowHitSound", output.ToString());
        // Precision 1 compares the z values rounded to one decimal place.
        Assert.Equal(hitAt.z, GameObject.Find("Particles(Clone)").transform.position.z, 1);
        Assert.True(crow.transform.position.y < hitAt.y);
        Run(1.6f);
        Assert.True(crow == null);
    }

    [Fact]
    public void MissChangesNothing()
    {
        Click(Gui.OnDesertlvl);
        // Points up and back, away from every crow; no frame has run long enough for a spawn, so
        // the placed crow is the only one.
        Program.Aim(new Vector3(0, 50, -100));
        Click(Gui.OnShoot);
        Assert.Equal(0, ScoreManager.Instance.score);
        Assert.DoesNotContain("sound:", output.ToString());
        Assert.Single(Crows());
    }

    [Fact]
    public void PauseFreezesTheGameAndResumeGoesOn()
    {
        Click(Gui.OnDesertlvl);
        Click(Gui.OnCameraClicked);
        Assert.True(Gui.Gunzooming.Zooming);
        Click(Gui.OnCameraClicked);
        Assert.False(Gui.Gunzooming.Zooming);
        Click(Gui.OnCameraClicked);
        // Zoom is left on so the pause check can see it switched off.
        Run(1);
        Click(Gui.OnPauseClick);
        Assert.False(Gui.Gunzooming.Zooming);
        Assert.False(Controls.enabled);
        Assert.Equal("PauseScreen", Panels());
        Assert.Contains("ad: interstitial shown", output.ToString());
        Vector3 crow = PlacedCrow().transform.position;
        int seconds = Gui.timer.Seconds;
        // The checks below expect paused frames to add no game time: nothing moves, spawns or
        // counts down.
        Run(5);
        Assert.Equal(crow.z, PlacedCrow().transform.position.z);
        Assert.Single(Crows());
        Assert.Equal(seconds, Gui.timer.Seconds);
        Click(Gui.OnResume);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("GameScreen", Panels());
        Assert.True(Controls.enabled);
        Run(2);
        Assert.True(PlacedCrow().transform.position.z > crow.z);
        Assert.Equal(2, Crows().Length);
        Assert.True(Gui.timer.Seconds < seconds);
    }

    [Fact]
    public void CountdownEndsInGameOverKeepingTheBest()
    {
        // Stored best 20: the first round's 30 beats it, the second round's 10 leaves 30.
        PlayerPrefs.SetInt("HighScore", 20);
        foreach (int score in new[] { 30, 10 })
        {
            Application.LoadLevel("Sample");
            Click(Gui.OnDesertlvl);
            Click(Gui.OnCameraClicked);
            ScoreManager.Instance.score = score;
            // The countdown from 1:30 takes 90 one-second ticks: Seconds 30 to 0, then 1:00 to
            // 0:59, then 59 more; so 88 s is before the end and 92 s after.
            Run(88);
            Assert.Equal(GUIManager.MainStates.Game, Gui.currentState);
            Run(4);
            Assert.Equal(GUIManager.MainStates.GameOver, Gui.currentState);
            Assert.Equal("GameOverScreen", Panels());
            Assert.False(Gui.Gunzooming.Zooming);
            Assert.Equal(30, PlayerPrefs.GetInt("HighScore", 0));
            Assert.Equal("30", Gui.HighScore.text);
            Assert.Equal(score.ToString(), Gui.GameOverScore.text);
        }
    }

    [Fact]
    public void RestartReloadsOnMainKeepingTheBest()
    {
        PlayerPrefs.SetInt("HighScore", 50);
        Click(Gui.OnDesertlvl);
        // Below the stored 50, so restarting must leave 50.
        ScoreManager.Instance.score = 40;
        Run(3);
        Click(Gui.OnPauseClick);
        Click(Gui.OnRestartClicked);
        Assert.Equal(GUIManager.MainStates.Main, Gui.currentState);
        Assert.Equal("MainScreen", Panels());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("1:30", Gui.timer.Minutes + ":" + Gui.timer.Seconds);
        Assert.Equal("Score 0", Gui.Score.text);
        Assert.Empty(Crows());
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore", 0));
    }

    [Fact]
    public void UpdateHighScoreStoresOnlyAGreaterScore()
    {
        // PlayerPrefs keys are compared exactly, so this key is separate from "HighScore".
        PlayerPrefs.SetInt("highscore", 0);
        Assert.Equal(50, ScoreManager.Instance.UpdateHighScore(50));
        Assert.Equal(50, ScoreManager.Instance.UpdateHighScore(30));
        Assert.Equal(50, PlayerPrefs.GetInt("highscore", 0));
    }

    [Fact]
    public void SoundSwitchMutesEffects()
    {
        SoundManager sounds = SoundManager.Instance;
        Click(Gui.OnSoundsOff);
        Assert.Equal("soundOffButton", Shown(Gui.soundOnButton, Gui.soundOffButton));
        Assert.True(sounds.musicSource.mute);
        sounds.OnCrowHit();
        Assert.DoesNotContain("sound:", output.ToString());
        Click(Gui.OnSoundsOn);
        Assert.Equal("soundOnButton", Shown(Gui.soundOnButton, Gui.soundOffButton));
        Assert.False(sounds.musicSource.mute);
        sounds.PlayButtonSound();
        sounds.PlayBottleCrashSound();
        sounds.PlayAgainstCarSound();
        sounds.OnCrowHit();
        // Each sound method prints the name of its SoundManager clip field, in call order.
        Assert.Equal(new[] { "buttonSound", "BottleCrashSound", "TruckCarSound", "CrowHitSound" },
            output.ToString().Split('\n').Where(l => l.StartsWith("sound: ")).Select(l => l.Substring(7).Trim()));
        PlayerPrefs.SetInt("AudioSlider", 5);
        Gui.AudioController();
        Assert.Equal(0, PlayerPrefs.GetInt("AudioSlider", 5));
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Gui.OnMoreApps();
        Gui.OnShare();
        Assert.Contains("open URL: " + Gui.moreAppURL, output.ToString());
        Assert.Contains("open URL: " + Gui.shareURL, output.ToString());
    }
}
