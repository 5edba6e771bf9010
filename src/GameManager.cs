/*
 * Runs one hole of the course scene through a static instance. Start finds UI and scene objects by
 * name, applies the saved ball color and a skybox chosen by time of day, and then LoadLevel places
 * the ball for DataPasser.level. The loading screen hides after one second, and the game menu
 * appears 1.1 seconds after that, when canInteract turns on. AddStroke counts shots, and
 * MadeInHole, which HoleDetector calls from its trigger, records a star when strokes are at or
 * under par and shows the win menu after two seconds. isGameActive is the shared pause flag, and
 * Update turns it into Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start only while still null, so it stays on the first GameManager that starts.
    /// </summary>
    public static GameManager Instance;
    /// <summary>
    /// Update copies this into Time.timeScale every frame, so false freezes physics and every
    /// scaled WaitForSeconds in this class.
    /// </summary>
    public bool isGameActive = true;

    //Game Components
    private MeshRenderer GolfBallModel;
    private GameObject player;
    private GameObject camPos;
    private Animator cameraAnim;
    private Animator menuAnim;
    private GameObject LoadingScreen;
    private Text LoadingScreenText;
    private GameObject PauseButton;
    private GameObject ScorePanel;
    private GameObject PowerPanel;
    private GameObject PauseMenu;
    private Animator PauseMenuAnim;
    private GameObject PowerBar;
    private GameObject WinMenu;
    private GameObject Hints;
    private GameObject Star;

    //Text Objects
    private Text LevelStrokeText;
    private Text LevelParText;
    private Text FinalStrokeText;
    private Text FinalParText;
    private Text FinalRankingText;

    // Sound Button Images
    private Image MusicToggle;
    private Image SoundToggle;

    /// <summary>
    /// levelPar and levelStrokeCount drive the HUD, the win menu rank and whether a star is earned.
    /// </summary>
    public int levelPar;
    public int levelStrokeCount;
    public int currentLevel = 1;

    /// <summary>
    /// Off while a loading screen runs; ShowGameMenu turns it on once the load animations have had
    /// their delay.
    /// </summary>
    public bool canInteract;
    public bool shouldCamFollow = true;

    [SerializeField]
    private Material[] skyboxes;
    [SerializeField]
    private Sprite soundOnSprite;
    [SerializeField]
    private Sprite soundOffSprite;
    [SerializeField]
    private Sprite musicOnSprite;
    [SerializeField]
    private Sprite musicOffSprite;
    /// <summary>
    /// spawnPositions, spawnRotations and levelPars are indexed by hole number minus one, so each
    /// needs an entry for every hole up to 9; LoadLevel reads all three.
    /// </summary>
    [SerializeField]
    public Vector3[] spawnPositions;
    [SerializeField]
    public float[] spawnRotations;
    [SerializeField]
    public int[] levelPars;

    [SerializeField]
    private Material golfBallColorRed;
    [SerializeField]
    private Material golfBallColorBlue;
    [SerializeField]
    private Material golfBallColorYellow;

    private void Start()
    {
        if (Instance == null)
            Instance = this;

        SetSkybox();

        // GameObject Assignments
        GolfBallModel = GameObject.Find("GolfBallModel").GetComponent<MeshRenderer>();
        player = GameObject.Find("Golfball");
        camPos = GameObject.Find("CamPos");
        PauseButton = GameObject.Find("PauseButton");
        ScorePanel = GameObject.Find("ScorePanel");
        PowerPanel = GameObject.Find("PowerPanel");
        PauseMenu = GameObject.Find("PauseMenu");
        PauseMenuAnim = PauseMenu.GetComponent<Animator>();
        PowerBar = GameObject.Find("PowerBar");
        WinMenu = GameObject.Find("WinMenu");
        Hints = GameObject.Find("Hints");
        Star = GameObject.Find("Star");

        // Game Object Text Assignments
        LevelStrokeText = GameObject.Find("LevelStroke").GetComponent<Text>();        // Stroke count display
        LevelParText = GameObject.Find("LevelPar").GetComponent<Text>();              // Par count display
        FinalStrokeText = GameObject.Find("FinalStroke").GetComponent<Text>();        // Final Stroke display (Win Menu)
        FinalParText = GameObject.Find("FinalPar").GetComponent<Text>();              // Final Par display (Win Menu)
        FinalRankingText = GameObject.Find("FinalRank").GetComponent<Text>();         // Final Ranking (Win Menu)

        // Sound Button Image Assignments
        MusicToggle = GameObject.Find("Music Toggle").GetComponent<Image>();          // Music button image
        SoundToggle = GameObject.Find("Sound Toggle").GetComponent<Image>();          // Sound button image

        // Animation Assignments
        cameraAnim = GameObject.Find("Camera").GetComponent<Animator>();
        menuAnim = GameObject.Find("Canvas").GetComponent<Animator>();
        LoadingScreen = GameObject.Find("LoadingScreen");
        LoadingScreenText = GameObject.Find("LoadingScreenText").GetComponent<Text>();
        // MenuManager.LoadLevel sets DataPasser.level before it loads this scene, so the text
        // names the hole about to be placed.
        LoadingScreenText.text = "Loading Hole " + DataPasser.level + "...";

        // Both menus are hidden only after every Find above, because GameObject.Find does not
        // return inactive objects.
        PauseMenu.SetActive(false);
        WinMenu.SetActive(false);

        // Ball Color Assignment
        switch (DataPasser.color)
        {
            // A color name that matches no case leaves the model's own material in place.
            case "red":
                GolfBallModel.material = golfBallColorRed;
                break;
            case "blue":
                GolfBallModel.material = golfBallColorBlue;
                break;
            case "yellow":
                GolfBallModel.material = golfBallColorYellow;
                break;
        }

        // LoadLevel reads currentLevel, so it must be copied from DataPasser first.
        currentLevel = DataPasser.level;
        // Set the start up parameters
        LoadLevel();

        // Starts the reveal chain: HideLoadScreen runs and then starts ShowGameMenu.
        StartCoroutine(HideLoadScreen());
    }

    private IEnumerator HideLoadScreen()
    {
        // This is a scaled wait, so it stalls while isGameActive is false.
        yield return new WaitForSeconds(1.0f);
        LoadingScreen.SetActive(false);
        // ShowGameMenu waits 1.1 s more, so input turns on 2.1 s after this coroutine began.
        StartCoroutine(ShowGameMenu());
        menuAnim.SetTrigger("Hide");
        cameraAnim.SetTrigger("Load");
    }

    private IEnumerator ShowGameMenu()
    {
        yield return new WaitForSeconds(1.1f);
        menuAnim.SetTrigger("Load");
        canInteract = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Freeze time while the game is not active
        if (isGameActive == false)
            Time.timeScale = 0;
        else
            Time.timeScale = 1;
    }

    // Shows the pause menu level options (POPS UP FROM BOTTOM)
    public void ShowPauseMenu()
    {
        AudioManager.Instance.ButtonClick();
        // Update turns this into timeScale 0, freezing play behind the pause menu.
        isGameActive = false;
        PauseMenu.SetActive(true);
        // Both toggle images are refreshed from DataPasser each time the menu opens, so they match
        // the current flags.
        SetSoundImage();
        SetMusicImage();
        // The HUD panels and hints are hidden while the menu is up; HidePauseMenu turns the same
        // set back on.
        ScorePanel.SetActive(false);
        PowerPanel.SetActive(false);
        PauseButton.SetActive(false);
        Hints.SetActive(false);
    }

    // Shows the win menu w/ level results and level options (FADES IN)
    public void ShowWinMenu()
    {
        // The pause menu and HUD are hidden as well, in case they were open when the win menu
        // appears.
        PauseMenu.SetActive(false);
        ScorePanel.SetActive(false);
        PowerPanel.SetActive(false);
        PauseButton.SetActive(false);
        Hints.SetActive(false);
        WinMenu.SetActive(true);
        isGameActive = false;

        FinalParText.text = "Par " + levelPar;

        FinalStrokeText.text = "" + levelStrokeCount + " Strokes";
        FinalRankingText.text = GetRank();

        // Same test MadeInHole uses to award the star: with par 3, three strokes or fewer show it.
        if (levelStrokeCount <= levelPar)
            Star.SetActive(true);
        else
            Star.SetActive(false);
    }

    /// <summary>
    /// Turns the HUD back on and resumes play; ResetLevel and LoadNextHole both call it, and it
    /// also hides the pause menu.
    /// </summary>
    public void HideWinMenu()
    {
        
        AudioManager.Instance.ButtonClick();
        PauseMenu.SetActive(false);
        ScorePanel.SetActive(true);
        PowerPanel.SetActive(true);
        PauseButton.SetActive(true);
        Hints.SetActive(true);
        WinMenu.SetActive(false);
        isGameActive = true;
    }

    // Hides the pause menu level options 
    public void HidePauseMenu()
    {
        AudioManager.Instance.ButtonClick();
        isGameActive = true;
        PauseMenu.SetActive(false);
        ScorePanel.SetActive(true);
        PowerPanel.SetActive(true);
        PauseButton.SetActive(true);
        Hints.SetActive(true);
    }

    //Assignment logic for rank on the win menu
    private string GetRank()
    {
        // Rank comes from par minus strokes: with par 3, five strokes give -2 and Bogey, three
        // give 0 and Par, one gives 2 and Eagle. A value of 4 is Ace, and anything outside -3 to 4
        // falls to the default Bogey.
        switch (levelPar - levelStrokeCount)
        {
            case -1:
                return "Bogey";
            case -2:
                return "Bogey";
            case -3:
                return "Bogey";
            case 0:
                return "Par";
            case 1:
                return "Birdie";
            case 2:
                return "Eagle";
            case 3:
                return "Eagle";
            case 4:
                return "Ace";
            default:
                return "Bogey";
        }
    }

    public void ToggleSound()
    {
        AudioManager.Instance.ToggleSound();
        AudioManager.Instance.ButtonClick();
        // SetSoundImage reads DataPasser.soundOn after the toggle to pick the sprite.
        SetSoundImage();
    }

    private void SetSoundImage()
    {
        if (DataPasser.soundOn)
            SoundToggle.sprite = soundOnSprite;
        else
            SoundToggle.sprite = soundOffSprite;
    }

    public void ToggleMusic()
    {
        AudioManager.Instance.ButtonClick();
        AudioManager.Instance.ToggleMusic();
        SetMusicImage();
    }

    private void SetMusicImage()
    {
        if (DataPasser.musicOn)
            MusicToggle.sprite = musicOnSprite;
        else
            MusicToggle.sprite = musicOffSprite;
    }

    /// <summary>
    /// Only counts and redraws; the count is not compared with par until MadeInHole runs.
    /// </summary>
    public void AddStroke()
    {
        levelStrokeCount++;
        LevelStrokeText.text = "" + levelStrokeCount;
    }

    //Sets the power bar
    public void SetPower(float power)
    {
        // The bar's height is the power value itself in UI units, with the width fixed at 60;
        // GetPower reads that height back, so the RectTransform holds the power rather than a
        // field.
        PowerBar.GetComponent<RectTransform>().sizeDelta = new Vector2(60.0f, power);
    }

    //Returns power
    public float GetPower()
    {
        return PowerBar.GetComponent<RectTransform>().sizeDelta.y;
    }

    public void LoadScene(int scene)
    {
        // Scene 0 is the menu scene, which ToHoleSelect loads; MenuManager loads scene 1 for
        // holes.
        AudioManager.Instance.ButtonClick();
        isGameActive = true;
        SceneManager.LoadScene(scene);
    }

    //Public function used to load a new level
    public void LoadLevel()
    {
        // Resets strokes and repositions the ball at rest.
        levelPar = levelPars[currentLevel - 1];
        player.transform.position = spawnPositions[currentLevel - 1];
        Rigidbody playerBody = player.GetComponent<Rigidbody>();
        // Zeroing both velocities stops momentum from the last shot from carrying into the placed
        // ball.
        playerBody.velocity = Vector3.zero;
        playerBody.angularVelocity = Vector3.zero;
        levelStrokeCount = 0;

        LevelParText.text = "" + levelPar;
        LevelStrokeText.text = "" + levelStrokeCount;

        // Only the Y angle of CamPos is set, from that hole's degrees in spawnRotations.
        camPos.transform.rotation = Quaternion.Euler(new Vector3(0, spawnRotations[currentLevel - 1], 0));
    }

    /// <summary>
    /// Replays the current hole: it places the ball, shows the loading screen again and turns input
    /// off until ShowGameMenu turns it back on. Calling HidePauseMenu and HideWinMenu closes
    /// whichever menu was open and leaves isGameActive true, so the scaled waits can finish.
    /// </summary>
    public void ResetLevel()
    {
        AudioManager.Instance.ButtonClick();
        LoadLevel();
        LoadingScreen.SetActive(true);
        LoadingScreenText.text = "Loading Hole " + DataPasser.level + "...";
        StartCoroutine(HideLoadScreen());
        canInteract = false;
        HidePauseMenu();
        HideWinMenu();
    }

    // Set the background to the corresponding skybox for the time of day
    private void SetSkybox()
    {
        // Picks one of five skyboxes by local hour: hours 3 to 6 use index 0, 7 to 11 index 1, 12
        // to 16 index 2, 17 to 21 index 3, and 22 through 2 index 4. At 14:00, for example, the
        // index is 2, so skyboxes needs at least five entries.
        switch(DateTime.Now.Hour)
        {
            case 0:
            case 1:
            case 2:
            case 22:
            case 23:
            case 24:
                RenderSettings.skybox = skyboxes[4];
                break;
            case 3:
            case 4:
            case 5:
            case 6:
                RenderSettings.skybox = skyboxes[0];
                break;
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                RenderSettings.skybox = skyboxes[1];
                break;
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                RenderSettings.skybox = skyboxes[2];
                break;
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                RenderSettings.skybox = skyboxes[3];
                break;
            default:
                RenderSettings.skybox = skyboxes[4];
                break;
        }
    }

    public void MadeInHole()
    {
        // The count rises only when the hole's flag was false, so meeting par on a replay does not
        // count twice; progress is saved whenever par is met.
        if(levelStrokeCount <= levelPar)
        {
            if(!DataPasser.DeepForestStars[currentLevel-1])
            {
                DataPasser.DeepForestStars[currentLevel-1] = true;
                DataPasser.DeepForestStarCount++;
            }
            DataPasser.UpdatePlayerPrefs();
        }
        // Started by name, which works because WinMenuWait takes no argument; the scaled
        // two-second delay holds back the win menu.
        StartCoroutine("WinMenuWait");
    }

    private IEnumerator WinMenuWait()
    {
        yield return new WaitForSeconds(2.0f);
        ShowWinMenu();
    }

    public void ToHoleSelect()
    {
        // Tells the menu scene through DataPasser to open straight on the DeepForest hole list.
        DataPasser.toHoleSelect = "DeepForest";
        LoadScene(0);
    }

    public void LoadNextHole()
    {
        HideWinMenu();

        // Holes run from 1 to 9; after hole 9 the player goes back to the menu's hole list.
        if (currentLevel < 9)
        {
            currentLevel++;
            // Written back to DataPasser so ResetLevel and the loading text name the new hole.
            DataPasser.level = currentLevel;
            LoadingScreen.SetActive(true);
            LoadingScreenText.text = "Loading Hole " + DataPasser.level + "...";
            StartCoroutine(HideLoadScreen());
            // Runs after currentLevel is advanced, so it reads the next hole's array entries.
            LoadLevel();
            canInteract = false;
        }
        else
            ToHoleSelect();
    }
}
