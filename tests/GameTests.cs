/*
 * Runs the game scripts through the same Host frame loop as the example and checks what they leave
 * in the scene, in Time and in saved settings. The constructor deletes the settings file and calls
 * Restart, which resets Host and DataPasser's statics, loads the menu and runs one frame. The
 * helpers mirror the example: Do makes a call and runs one frame, Message sends a physics message,
 * StartHole opens a hole and waits out its loading screen, and PlayHole also adds strokes and
 * sinks the ball. Visibility is checked with GameObject.Find, which returns null for an inactive
 * object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh with cleared saved settings, loads the example's scenes
/// and drives the scripts as the example does: calls, frames and waits.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // The file is deleted first so that Host.Reset's PlayerPrefs.Reload finds nothing and
        // every setting starts from its default. File.Delete does nothing when the file is absent.
        File.Delete("PlayerPrefs.txt");
        Restart();
    }

    static void Restart()
    {
        // Host.Reset clears objects, coroutines, time and timeScale and reloads settings. The
        // scripts' statics live on in the test process, so DataPasser's are set back by hand. The
        // settings file is left alone, which is what lets settings survive a Restart.
        Host.Reset();
        // A new process starts with DataPasser's first values.
        DataPasser.level = 1;
        DataPasser.musicOn = DataPasser.soundOn = true;
        DataPasser.toHoleSelect = string.Empty;
        DataPasser.DeepForestStars = new List<bool>(new bool[9]);
        DataPasser.DeepForestStarCount = 0;
        DataPasser.color = "red";
        Scenes.Register();
        Host.Load(0);
        // One frame gives the menu's scripts Start before the test acts.
        Host.Frame();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// These helpers throw NullReferenceException when the object is inactive, since Find then
    /// returns null.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<Text>().text;
    static string Sprite(string name) => Find(name).GetComponent<Image>().sprite.name;
    static string Shows<T>(string name) where T : Component => Find(name).GetComponent<T>().Shows;
    static MenuManager Menu => Find("MenuManager").GetComponent<MenuManager>();
    static GameManager Game => GameManager.Instance;

    // A click or a physics message, and the frame it happens in.
    static void Do(Action call)
    {
        call();
        Host.Frame();
    }

    static void Message<T>(string name, string method, object arg) where T : Component =>
        Do(() => Host.Send(Find(name).GetComponent<T>(), method, arg));

    static void StartHole(int hole)
    {
        Do(() => Menu.LoadLevel(hole));
        // Do's frame plus 110 frames of 0.02 s comes to 2.22 s. That is past the 2.14 s after the
        // click at which the game-start test finds play allowed.
        Host.Run(2.2);
    }

    static void PlayHole(int hole, int strokes)
    {
        StartHole(hole);
        for (int i = 0; i < strokes; i++)
            Do(Game.AddStroke);
        // The ball's Collider is passed to OnTriggerEnter as physics would pass it. The 2.1 s wait
        // covers the two seconds before the win menu appears.
        Message<HoleDetector>("Hole", "OnTriggerEnter", Find("Golfball").GetComponent<Collider>());
        Host.Run(2.1);
    }

    [Fact]
    public void MenuLaunchLoadsSettingsAndShowsOnlyTheMainMenu()
    {
        // Saving sound off and then restarting checks that the menu reads settings back. The sound
        // sprite shows off, while music, never changed, stays on.
        DataPasser.soundOn = false;
        DataPasser.UpdatePlayerPrefs();
        Restart();
        int h = DateTime.Now.Hour;
        // Expected skybox by local hour: before 3 or after 21 is Night, 3 to 6 is Dawn, 7 to 11
        // Morning, 12 to 16 Afternoon and 17 to 21 Evening. At hour 14, for example, it is
        // SkyboxAfternoon.
        Assert.Equal(h < 3 || h > 21 ? "SkyboxNight" : h < 7 ? "SkyboxDawn" : h < 12 ? "SkyboxMorning" : h < 17 ? "SkyboxAfternoon" : "SkyboxEvening", RenderSettings.skybox.name);
        Assert.NotNull(Find("MainMenu"));
        foreach (var hidden in new[] { "ModeSelect", "CourseSelect", "DeepForest", "LoadingScreen", "Store" })
            Assert.Null(Find(hidden));
        Assert.Equal("SoundOff", Sprite("Sound Toggle"));
        Assert.Equal("MusicOn", Sprite("Music Toggle"));
    }

    [Fact]
    public void BackToHoleSelectShowsTheEarnedStars()
    {
        PlayHole(2, 1);
        Do(Game.ToHoleSelect);
        // Do's frame ends with the scene load, and this extra frame gives the new menu's scripts
        // Start. One stroke on hole 2 (par 3) earns its star, while hole 1 was never played.
        Host.Frame();
        Assert.NotNull(Find("DeepForest"));
        Assert.Null(Find("MainMenu"));
        Assert.NotNull(Find("DeepForestStar2"));
        Assert.Null(Find("DeepForestStar1"));
    }

    [Fact]
    public void MenuNavigationSwapsPanelsAndCountsStars()
    {
        Do(Menu.Main_To_Mode);
        // Counting Do's frame, the mode panel is still hidden after 11 frames (0.22 s) and shown
        // after 14 (0.28 s).
        Host.Run(0.2);
        Assert.Null(Find("ModeSelect"));
        Host.Run(0.06);
        Assert.NotNull(Find("ModeSelect"));
        Assert.Null(Find("MainMenu"));
        Do(Menu.Mode_To_Main);
        Assert.Null(Find("ModeSelect"));
        Do(Menu.Main_To_Mode);
        Host.Run(0.3);
        DataPasser.DeepForestStarCount = 3;
        Do(Menu.Mode_To_Course);
        Assert.Equal("3/9", Text("DeepForestStarCount"));
        Assert.Equal("Stars: 3", Text("TotalStarCount"));
        Do(Menu.Course_To_DeepForest);
        Assert.Null(Find("CourseSelect"));
        Do(Menu.DeepForest_To_Course);
        Assert.Null(Find("DeepForest"));
        Do(Menu.Course_To_Main);
        Assert.NotNull(Find("MainMenu"));
        Assert.Null(Find("CourseSelect"));
    }

    [Fact]
    public void StoreSelectsAndSavesTheColourAndFallsBackToRed()
    {
        Do(Menu.Main_To_Store);
        Assert.Null(Find("MainMenu"));
        Assert.Equal("Selected", Sprite("RedBox"));
        Do(() => Menu.ChangeBallColor("blue"));
        Assert.Equal("Selected", Sprite("BlueBox"));
        Assert.Equal("NotSelected", Sprite("RedBox"));
        Assert.Equal(Color.blue, Find("BallPreview").GetComponent<Image>().color);
        // An unknown colour falls back to red.
        Do(() => Menu.ChangeBallColor("green"));
        Assert.Equal("Selected", Sprite("RedBox"));
        Assert.Equal(Color.red, Find("BallPreview").GetComponent<Image>().color);
        // After a restart the colour read back is red, so the fallback is what got saved.
        Restart();
        Assert.Equal("red", DataPasser.color);
        Do(Menu.Main_To_Store);
        Do(Menu.Store_To_Main);
        Assert.Null(Find("Store"));
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void SoundAndMusicToggleInBothScenesThroughOneAudioManager()
    {
        Do(Menu.ToggleSound);
        Assert.Equal("SoundOff", Sprite("Sound Toggle"));
        Do(Menu.Main_To_Store);
        // The click count is 0: no click sounded while sound was off.
        Assert.Equal("played 0", Shows<AudioSource>("Click"));
        Do(Menu.ToggleMusic);
        Assert.Equal("played 0, muted", Shows<AudioSource>("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
        StartHole(1);
        Do(Game.ShowPauseMenu);
        // Sound is turned back on in the game scene. The click count then goes to 1, and to 2 with
        // the music toggle, so the game scene uses the menu's AudioManager, whose Music and Click
        // were kept across the load.
        Do(Game.ToggleSound);
        Assert.Equal("SoundOn", Sprite("Sound Toggle"));
        Assert.Equal("played 1", Shows<AudioSource>("Click"));
        Do(Game.ToggleMusic);
        Assert.Equal("MusicOn", Sprite("Music Toggle"));
        Assert.Equal("played 0", Shows<AudioSource>("Music"));
        Assert.Equal("played 2", Shows<AudioSource>("Click"));
        Do(Game.ToHoleSelect);
        Host.Frame();
        // Back in the menu, the new AudioManager has destroyed itself, leaving one.
        Assert.Single(Host.Objects, o => o.name == "AudioManager");
    }

    [Fact]
    public void LoadLevelShowsTheLoadingScreenAndOpensTheGame()
    {
        Menu.LoadLevel(3);
        // Called without a frame, the text is set at once. After two frames the game scene is
        // loaded, and its own loading text shows the same hole.
        Assert.Equal("Loading Hole 3...", Text("LoadingScreenText"));
        Host.Frame();
        Host.Frame();
        Assert.NotNull(Find("GameManager"));
        Assert.Equal("Loading Hole 3...", Text("LoadingScreenText"));
    }

    [Fact]
    public void GameStartSetsUpTheHoleAndLetsPlayInAfterTheLoadingScreen()
    {
        Do(Menu.Main_To_Store);
        Do(() => Menu.ChangeBallColor("yellow"));
        Do(() => Menu.LoadLevel(4));
        Host.Frame();
        // Hole 4 expects par 4, spawn (90, 0.5, 0) and camera yaw 120, which are the fourth
        // entries of Scenes' tables.
        Assert.Equal("material BallYellow", Shows<MeshRenderer>("GolfBallModel"));
        Assert.Equal("4", Text("LevelPar"));
        Assert.Equal("0", Text("LevelStroke"));
        Assert.Equal(Scenes.Spawn(4), Find("Golfball").transform.position);
        Assert.Equal(120, Find("CamPos").transform.rotation.eulerAngles.y);
        Host.Run(1);
        Assert.Null(Find("LoadingScreen"));
        Assert.False(Game.canInteract);
        Host.Run(1.1);
        Assert.True(Game.canInteract);
    }

    [Fact]
    public void StrokesAndPowerShowOnTheirPanels()
    {
        StartHole(1);
        Do(Game.AddStroke);
        Do(Game.AddStroke);
        Assert.Equal("2", Text("LevelStroke"));
        Do(() => Game.SetPower(42));
        Assert.Equal(42, Game.GetPower());
    }

    [Fact]
    public void PauseMenuReplacesThePlayPanels()
    {
        StartHole(1);
        Do(Game.ShowPauseMenu);
        Assert.Equal("SoundOn", Sprite("Sound Toggle"));
        foreach (var hidden in new[] { "ScorePanel", "PowerPanel", "PauseButton", "Hints" })
            Assert.Null(Find(hidden));
        // A paused time scale of 0 also makes Host skip FixedUpdate and stops Time.time from
        // advancing.
        Assert.Equal(0, Time.timeScale);
        Do(Game.HidePauseMenu);
        Assert.Null(Find("PauseMenu"));
        Assert.NotNull(Find("ScorePanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BallInTheHoleGivesParticlesStarAndTheWinMenuTwoSecondsLater()
    {
        StartHole(1);
        Do(Game.AddStroke);
        Do(Game.AddStroke);
        Message<HoleDetector>("Hole", "OnTriggerEnter", Find("Golfball").GetComponent<Collider>());
        // The Hole object sits at the origin, so the particles are expected one unit above it. The
        // star is saved to settings at once.
        Assert.Equal(new Vector3(0, 1, 0), Find("InHoleParticles(Clone)").transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("DeepForestStar1"));
        // 95 frames (1.9 s) after the message, the win menu is absent. Five more frames make 2.0
        // s, and it shows two strokes on par 2, ranked Par.
        Host.Run(1.9);
        Assert.Null(Find("WinMenu"));
        Host.Run(0.1);
        Assert.Equal("Par 2", Text("FinalPar"));
        Assert.Equal("2 Strokes", Text("FinalStroke"));
        Assert.Equal("Par", Text("FinalRank"));
        Assert.NotNull(Find("Star"));
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(1, "Birdie", true)]
    [InlineData(3, "Bogey", false)]
    public void RankAndStarFollowTheStrokesAgainstPar(int strokes, string rank, bool star)
    {
        PlayHole(1, strokes);
        Assert.Equal(rank, Text("FinalRank"));
        Assert.Equal(star, Find("Star") != null);
        Assert.Equal(star, DataPasser.DeepForestStars[0]);
    }

    [Fact]
    public void StarIsCountedOnceWhenAStarredHoleIsPlayedAgain()
    {
        PlayHole(1, 1);
        Do(Game.ResetLevel);
        Host.Run(2.2);
        Message<HoleDetector>("Hole", "OnTriggerEnter", Find("Golfball").GetComponent<Collider>());
        // Sinking hole 1 again after starring it leaves the count at 1, both in memory and in
        // saved settings.
        Assert.Equal(1, DataPasser.DeepForestStarCount);
        Assert.Equal(1, PlayerPrefs.GetInt("DeepForestStarCount"));
    }

    [Fact]
    public void AfterAHoleTheNextOneLoadsAndTheLevelResets()
    {
        PlayHole(1, 3);
        Do(Game.LoadNextHole);
        Assert.Equal(2, DataPasser.level);
        Assert.Equal("3", Text("LevelPar"));
        Assert.Equal("Loading Hole 2...", Text("LoadingScreenText"));
        Assert.Equal(Scenes.Spawn(2), Find("Golfball").transform.position);
        Host.Run(2.2);
        Do(Game.AddStroke);
        Find("Golfball").GetComponent<Rigidbody>().velocity = new Vector3(2, 0, 1);
        Do(Game.ResetLevel);
        Assert.Equal("0", Text("LevelStroke"));
        Assert.Equal(Vector3.zero, Find("Golfball").GetComponent<Rigidbody>().velocity);
        Do(() => Game.LoadScene(0));
        Host.Frame();
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void NextHoleAfterHoleNineGoesBackToTheHoleSelect()
    {
        // Hole 9 is the last: the next-hole call after it returns to the hole select, and the game
        // scene is gone.
        PlayHole(8, 1);
        Do(Game.LoadNextHole);
        Assert.Equal(9, DataPasser.level);
        Host.Run(2.2);
        Message<HoleDetector>("Hole", "OnTriggerEnter", Find("Golfball").GetComponent<Collider>());
        Host.Run(2.1);
        Do(Game.LoadNextHole);
        Host.Frame();
        Assert.NotNull(Find("DeepForest"));
        Assert.Null(Find("GameManager"));
    }

    [Fact]
    public void WinMenuFreezesTimeUntilItIsHidden()
    {
        PlayHole(1, 1);
        Assert.Equal(0, Time.timeScale);
        Do(Game.HideWinMenu);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Find("WinMenu"));
        Assert.NotNull(Find("ScorePanel"));
    }

    [Fact]
    public void SettingsAndStarsSurviveARestart()
    {
        Do(Menu.ToggleSound);
        Do(Menu.ToggleMusic);
        Do(() => Menu.ChangeBallColor("blue"));
        PlayHole(3, 1);
        Restart();
        // Restart resets DataPasser's statics, so these values can only come back from the
        // settings file. AudioManager.Start sets Music's mute from DataPasser.musicOn after
        // calling DataPasser.Start.
        Assert.False(DataPasser.soundOn);
        Assert.Equal("blue", DataPasser.color);
        Assert.True(DataPasser.DeepForestStars[2]);
        Assert.Equal(1, DataPasser.DeepForestStarCount);
        Assert.Equal("MusicOff", Sprite("Music Toggle"));
        Assert.Equal("played 0, muted", Shows<AudioSource>("Music"));
    }

    [Fact]
    public void CameraRigFollowsTheBallWhileAllowed()
    {
        StartHole(1);
        Find("Golfball").transform.position = new Vector3(3, 0.5f, 7);
        Host.Frame();
        Assert.Equal(new Vector3(3, 0.5f, 7), Find("CamPos").transform.position);
        // Once following is off, the rig stays at the last position it followed.
        Game.shouldCamFollow = false;
        Find("Golfball").transform.position = new Vector3(9, 0.5f, 9);
        Host.Frame();
        Assert.Equal(new Vector3(3, 0.5f, 7), Find("CamPos").transform.position);
    }

    [Fact]
    public void ParticlesFollowTheirTarget()
    {
        StartHole(1);
        Find("Golfball").transform.position = new Vector3(3, 0.5f, 7);
        Host.Frame();
        Assert.Equal(new Vector3(3, 0.5f, 7), Find("BallParticles").transform.position);
    }

    [Fact]
    public void FlagGoesUpOnEnterAndDownOnExit()
    {
        StartHole(1);
        var ball = Find("Golfball").GetComponent<Collider>();
        Message<FlagMover>("FlagTrigger", "OnTriggerEnter", ball);
        Assert.Equal("trigger Up", Shows<Animator>("Flag"));
        Message<FlagMover>("FlagTrigger", "OnTriggerExit", ball);
        Assert.Equal("trigger Down", Shows<Animator>("Flag"));
    }

    [Fact]
    public void AngularDragIsSetOnContactAndZeroedOnExit()
    {
        StartHole(1);
        var green = new Collision { gameObject = Find("Green") };
        var hole = new Collision { gameObject = Find("Hole") };
        Message<AngularDragSwitch>("Golfball", "OnCollisionEnter", green);
        Assert.Equal(0.5f, Find("Golfball").GetComponent<Rigidbody>().angularDrag);
        // Rolling onto another collider: the old contact ends after the new one starts.
        Message<AngularDragSwitch>("Golfball", "OnCollisionEnter", hole);
        Message<AngularDragSwitch>("Golfball", "OnCollisionExit", green);
        // Drag stays 0.5 while the hole is still touched and drops to 0 only when the last contact
        // ends.
        Assert.Equal(0.5f, Find("Golfball").GetComponent<Rigidbody>().angularDrag);
        Message<AngularDragSwitch>("Golfball", "OnCollisionExit", hole);
        Assert.Equal(0f, Find("Golfball").GetComponent<Rigidbody>().angularDrag);
    }

    [Fact]
    public void MenuSkyboxSpinsWithTime()
    {
        Host.Run(1);
        // Time.time also counts the constructor's frame, so here it is 51 × 0.02 = 1.02. The
        // skybox's _Rotation is expected to equal it to two decimals.
        Assert.Equal($"{RenderSettings.skybox.name} _Rotation {Time.time:0.00}", RenderSettings.skybox.ToString());
    }

    [Fact]
    public void PreviewBallSpinsEachPhysicsStep()
    {
        Do(Menu.Main_To_Store);
        float before = Find("PreviewBall").transform.rotation.eulerAngles.z;
        Host.Frame();
        // One frame runs one FixedUpdate and is expected to turn the ball by 5 degrees about z.
        Assert.Equal(before + 5, Find("PreviewBall").transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void TrajectoryDrawsFiveUnitsForwardAtStart()
    {
        StartHole(1);
        // Load clears the drawn line, so this line comes from the game scene's Trajectory at hole
        // 1's spawn and reaches 5 units along z.
        Assert.Equal("Line (0.0, 0.5, 0.0) - (0.0, 0.5, 5.0) width 2", Vectrosity.VectorLine.drawn);
    }
}
