/*
 * Drives the menu scene. It loads saved settings through DataPasser.Start, finds panels, star
 * icons and store boxes by name, and shows only the panel that fits how the scene was entered.
 * Buttons move between the main menu, mode select, course select, the DeepForest hole list and the
 * store by turning panels on and off, and each plays a click. Star icons and counts are read from
 * DataPasser, and the store highlights and previews the saved ball color. LoadLevel stores the
 * chosen hole in DataPasser before it loads scene 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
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
    [SerializeField]
    private Sprite colorSelected;
    [SerializeField]
    private Sprite colorNotSelected;

    private GameObject MainMenu;
    private Animator MainMenuAnim;

    private Image MusicToggle;
    private Image SoundToggle;

    private GameObject Store;
    private Image redBox;
    private Image yellowBox;
    private Image blueBox;
    private Image BallPreview;

    private GameObject ModeSelect;
    private GameObject CourseSelect;

    private GameObject DeepForest;

    // Stars
    private List<GameObject> DeepForestStars = new List<GameObject>();

    // LoadingScreen
    private GameObject LoadingScreen;
    private Text LoadingScreenText;

    // Star Counts
    private Text DeepForestStarCount;
    private Text TotalStarCount;

    void Start()
    {
        // Must run before the star, sound and color displays below read DataPasser.
        DataPasser.Start();

        for (int i = 0; i < 9; i++)
        {
            // GameObject.Find skips inactive objects, so each icon is fetched while still active
            // and only then hidden; UpdateHoleStars shows the earned ones again.
            DeepForestStars.Add(GameObject.Find("DeepForestStar" + (i + 1)));
            DeepForestStars[i].SetActive(false);
        }
        DeepForestStarCount = GameObject.Find("DeepForestStarCount").GetComponent<Text>();
        TotalStarCount = GameObject.Find("TotalStarCount").GetComponent<Text>();

        // Same hour-to-skybox mapping as GameManager.SetSkybox, so both scenes show the same sky
        // at a given hour.
        SetSkybox();

        redBox = GameObject.Find("RedBox").GetComponent<Image>();
        yellowBox = GameObject.Find("YellowBox").GetComponent<Image>();
        blueBox = GameObject.Find("BlueBox").GetComponent<Image>();
        BallPreview = GameObject.Find("BallPreview").GetComponent<Image>();

        MainMenu = GameObject.Find("MainMenu");
        MainMenuAnim = MainMenu.GetComponent<Animator>();
        MusicToggle = GameObject.Find("Music Toggle").GetComponent<Image>();
        SoundToggle = GameObject.Find("Sound Toggle").GetComponent<Image>();
        Store = GameObject.Find("Store");
        ModeSelect = GameObject.Find("ModeSelect");
        CourseSelect = GameObject.Find("CourseSelect");
        DeepForest = GameObject.Find("DeepForest");
        LoadingScreen = GameObject.Find("LoadingScreen");
        LoadingScreenText = GameObject.Find("LoadingScreenText").GetComponent<Text>();

        // An empty toHoleSelect means a normal start on the main menu; otherwise the menu reopens
        // on the named course's hole list, as GameManager.ToHoleSelect asks. Panels are hidden
        // only after every Find above, because Find skips inactive objects.
        if(DataPasser.toHoleSelect == string.Empty)
        {
            ModeSelect.SetActive(false);
            CourseSelect.SetActive(false);
            DeepForest.SetActive(false);
            LoadingScreen.SetActive(false);
            Store.SetActive(false);
        }
        else
        {
            // A non-empty value other than DeepForest matches no branch and leaves every panel
            // active.
            if (DataPasser.toHoleSelect == "DeepForest")
            {
                ModeSelect.SetActive(false);
                CourseSelect.SetActive(false);
                MainMenu.SetActive(false);
                LoadingScreen.SetActive(false);
                Store.SetActive(false);
                UpdateHoleStars("DeepForest");
            }
        }




        // Set last so the images match the flags DataPasser.Start has just loaded.
        SetSoundImage();
        SetMusicImage();
    }

    public void ToggleSound()
    {
        AudioManager.Instance.ToggleSound();
        AudioManager.Instance.ButtonClick();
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
    /// The main menu plays its Exit trigger, and the panels swap 0.25 s later in Main_To_Mode_Wait.
    /// </summary>
    public void Main_To_Mode()
    {
        AudioManager.Instance.ButtonClick();
        MainMenuAnim.SetTrigger("Exit");
        StartCoroutine(Main_To_Mode_Wait());
    }

    private IEnumerator Main_To_Mode_Wait()
    {
        yield return new WaitForSeconds(0.25f);
        ModeSelect.SetActive(true);
        MainMenu.SetActive(false);
    }

    public void Mode_To_Main()
    {
        AudioManager.Instance.ButtonClick();
        ModeSelect.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// UpdateStore runs after the store is shown, so the boxes and preview match the current color.
    /// </summary>
    public void Main_To_Store()
    {
        AudioManager.Instance.ButtonClick();
        MainMenu.SetActive(false);
        Store.SetActive(true);
        UpdateStore();
    }

    public void Store_To_Main()
    {
        AudioManager.Instance.ButtonClick();
        Store.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void Mode_To_Course()
    {
        AudioManager.Instance.ButtonClick();
        ModeSelect.SetActive(false);
        CourseSelect.SetActive(true);
        // Counts are refreshed each time course select is shown, here and in DeepForest_To_Course,
        // so newly earned stars appear.
        UpdateStarCounts();
    }

    public void Course_To_Main()
    {
        AudioManager.Instance.ButtonClick();
        MainMenu.SetActive(true);
        CourseSelect.SetActive(false);
    }

    public void Course_To_DeepForest()
    {
        AudioManager.Instance.ButtonClick();
        CourseSelect.SetActive(false);
        DeepForest.SetActive(true);
        UpdateHoleStars("DeepForest");
    }

    public void DeepForest_To_Course()
    {
        AudioManager.Instance.ButtonClick();
        CourseSelect.SetActive(true);
        DeepForest.SetActive(false);
        UpdateStarCounts();
    }

    /// <summary>
    /// toWhatLevel is one-based and becomes DataPasser.level, which GameManager in scene 1 reads to
    /// place the ball; the loading screen stays visible while the scene loads.
    /// </summary>
    public void LoadLevel(int toWhatLevel)
    {
        AudioManager.Instance.ButtonClick();
        LoadingScreen.SetActive(true);
        LoadingScreenText.text = "Loading Hole " + toWhatLevel + "...";
        DataPasser.level = toWhatLevel;
        SceneManager.LoadScene(1);
    }

    private void SetSkybox()
    {
        switch (DateTime.Now.Hour)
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

    // Show the star on each hole of the course that has earned one
    private void UpdateHoleStars(string course)
    {
        // Only turns earned icons on and never hides one; it relies on Start having hidden all
        // nine.
        switch(course)
        {
            case "DeepForest":
                for (int i = 0; i < 9; i++)
                {
                    if (DataPasser.DeepForestStars[i])
                        DeepForestStars[i].SetActive(true);
                }
                break;
        }
    }

    private void UpdateStarCounts()
    {
        // With 4 stars the course reads 4/9 and the total reads Stars: 4; the total counts only
        // this course.
        DeepForestStarCount.text = "" + DataPasser.DeepForestStarCount + "/9";
        TotalStarCount.text = "Stars: " + DataPasser.DeepForestStarCount;
    }

    private void UpdateStore()
    {
        // Exactly one box gets the selected sprite. An unknown or empty saved color falls to the
        // default, which resets it to red and saves, so the preview below always gets one of the
        // three names.
        switch(DataPasser.color)
        {
            case "red":
                redBox.sprite = colorSelected;
                yellowBox.sprite = colorNotSelected;
                blueBox.sprite = colorNotSelected;
                break;
            case "blue":
                redBox.sprite = colorNotSelected;
                yellowBox.sprite = colorNotSelected;
                blueBox.sprite = colorSelected;
                break;
            case "yellow":
                redBox.sprite = colorNotSelected;
                yellowBox.sprite = colorSelected;
                blueBox.sprite = colorNotSelected;
                break;
            default:
                redBox.sprite = colorSelected;
                yellowBox.sprite = colorNotSelected;
                blueBox.sprite = colorNotSelected;
                DataPasser.color = "red";
                DataPasser.UpdatePlayerPrefs();
                break;
        }
        UpdateStorePreview();
    }

    private void UpdateStorePreview()
    {
        // Uses Unity's built-in Color constants, not the HSV colors defined in DataPasser.
        switch (DataPasser.color)
        {
            case "red":
                BallPreview.color = Color.red;
                break;
            case "blue":
                BallPreview.color = Color.blue;
                break;
            case "yellow":
                BallPreview.color = Color.yellow;
                break;
        }
    }

    public void ChangeBallColor(string newColor)
    {
        // The name is saved before UpdateStore checks it; an unknown name is then replaced with
        // red and saved again.
        DataPasser.color = newColor;
        DataPasser.UpdatePlayerPrefs();
        UpdateStore();
    }

}
