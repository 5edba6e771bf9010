/*
 * Builds the menu and game scenes as trees of GameObjects with their components. Register maps
 * build index 0 to Menu and 1 to Game, and Host.Load calls whichever is asked for. Each builder
 * creates objects in the order Find will search them and adds components with new(). Private
 * serialized fields are filled by reflection through Set, and public fields are set directly. No
 * object is made inactive here. Game also uses the per-hole tables, Pars and Spawn, that the tests
 * compare against.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built in code as the engine would load them: every object the scripts Find,
/// their components and the values a scene holds. Placeholder art is a named blank Sprite or Material.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.Scenes[0] = Menu;
        Host.Scenes[1] = Game;
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var o = new GameObject(name);
        // A null parent leaves a root object. Roots matter because Load keeps whatever sits under
        // a root marked by DontDestroyOnLoad, and destroying an object destroys everything under
        // it.
        o.transform.parent = parent?.transform;
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    // Fills a [SerializeField] field, as the engine's loader does.
    static void Set(object target, string field, object value) => target.GetType().GetField(field, Host.Any).SetValue(target, value);

    static void SetArt(MonoBehaviour manager)
    {
        Set(manager, "skyboxes", new[] { "Dawn", "Morning", "Afternoon", "Evening", "Night" }.Select(n => new Material("Skybox" + n)).ToArray());
        // Each field name ends in the six letters "Sprite", so Substring(1, Length - 7) drops the
        // first letter and that suffix. "soundOnSprite" (13 chars) gives "oundOn", which becomes
        // "SoundOn" with the capital; "musicOffSprite" gives "MusicOff".
        foreach (var sprite in new[] { "soundOnSprite", "soundOffSprite", "musicOnSprite", "musicOffSprite" })
            Set(manager, sprite, new Sprite(char.ToUpper(sprite[0]) + sprite.Substring(1, sprite.Length - 7)));
    }

    public static void Menu()
    {
        var audio = Make("AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        // Music and Click sit under AudioManager. They therefore stay across scene loads with it,
        // and a second copy's children go with that copy when it destroys itself in Awake.
        Set(audioManager, "music", Add<AudioSource>("Music", audio));
        Set(audioManager, "click", Add<AudioSource>("Click", audio));

        var menuManager = Make("MenuManager").AddComponent<MenuManager>();
        SetArt(menuManager);
        Set(menuManager, "colorSelected", new Sprite("Selected"));
        Set(menuManager, "colorNotSelected", new Sprite("NotSelected"));
        Make("SkyboxRotator").AddComponent<MenuSkyboxRotator>();

        var main = Make("MainMenu");
        main.AddComponent<Animator>();
        Add<Image>("Music Toggle", main);
        Add<Image>("Sound Toggle", main);
        Make("ModeSelect");
        var course = Make("CourseSelect");
        Add<Text>("DeepForestStarCount", course);
        Add<Text>("TotalStarCount", course);
        var deepForest = Make("DeepForest");
        for (int i = 1; i <= 9; i++)
            Make("DeepForestStar" + i, deepForest);
        var store = Make("Store");
        foreach (var box in new[] { "RedBox", "YellowBox", "BlueBox", "BallPreview" })
            Add<Image>(box, store);
        Make("PreviewBall", store).AddComponent<PreviewBallSpin>();
        Add<Text>("LoadingScreenText", Make("LoadingScreen"));
    }

    /// <summary>
    /// Par for holes 1 to 9 by index: hole 1 is par 2, hole 4 is par 4.
    /// </summary>
    public static readonly int[] Pars = { 2, 3, 3, 4, 3, 4, 2, 5, 4 };

    /// <summary>
    /// Holes lie 30 units apart on x at height 0.5: hole 1 is at (0, 0.5, 0) and hole 4 at (90,
    /// 0.5, 0).
    /// </summary>
    public static Vector3 Spawn(int hole) => new Vector3(30 * (hole - 1), 0.5f, 0);

    public static void Game()
    {
        var gameManager = Make("GameManager").AddComponent<GameManager>();
        SetArt(gameManager);
        Set(gameManager, "golfBallColorRed", new Material("BallRed"));
        Set(gameManager, "golfBallColorBlue", new Material("BallBlue"));
        Set(gameManager, "golfBallColorYellow", new Material("BallYellow"));
        gameManager.levelPars = Pars;
        gameManager.spawnPositions = Enumerable.Range(1, 9).Select(Spawn).ToArray();
        // Index 0 is hole 1, so the rotations run 0, 40, up to 320, and hole 4 gets 120.
        gameManager.spawnRotations = Enumerable.Range(0, 9).Select(i => 40f * i).ToArray();

        var ball = Make("Golfball");
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Collider>();
        ball.AddComponent<AngularDragSwitch>();
        Add<MeshRenderer>("GolfBallModel", ball).material = new Material("BallDefault");
        var camPos = Make("CamPos");
        camPos.AddComponent<FollowBall>();
        Add<Animator>("Camera", camPos);
        Add<Animator>("Canvas");

        Make("PauseButton");
        Make("Hints");
        var score = Make("ScorePanel");
        Add<Text>("LevelStroke", score);
        Add<Text>("LevelPar", score);
        Add<RectTransform>("PowerBar", Make("PowerPanel")).sizeDelta = new Vector2(60, 0);
        var pause = Make("PauseMenu");
        pause.AddComponent<Animator>();
        Add<Image>("Music Toggle", pause);
        Add<Image>("Sound Toggle", pause);
        var win = Make("WinMenu");
        foreach (var text in new[] { "FinalStroke", "FinalPar", "FinalRank" })
            Add<Text>(text, win);
        Make("Star", win);
        Add<Text>("LoadingScreenText", Make("LoadingScreen"));

        // The particle prefab is an asset, not a scene object.
        var inHole = Add<ParticleSystem>("InHoleParticles");
        // Once taken out of Host.Objects, it is not found by Find, not shown, not sent messages
        // and not destroyed by Load. Instantiate copies it into a scene object named
        // InHoleParticles(Clone).
        Host.Objects.Remove(inHole.gameObject);
        var hole = Make("Hole");
        hole.AddComponent<Collider>();
        Set(hole.AddComponent<HoleDetector>(), "inHole", inHole);
        var flag = Make("FlagTrigger");
        flag.AddComponent<Collider>();
        Set(flag.AddComponent<FlagMover>(), "flagAnim", Add<Animator>("Flag"));
        var particles = Make("BallParticles");
        particles.AddComponent<ParticleSystem>();
        Set(particles.AddComponent<PSFollow>(), "Target", ball);
        var trajectory = Make("Trajectory");
        // Placed at hole 1's spawn before its first frame, which is where the tests expect the
        // drawn line to start.
        trajectory.transform.position = Spawn(1);
        trajectory.AddComponent<Trajectory>();
        Make("Green").AddComponent<Collider>();
    }
}
