/*
 * Holds game-wide state in static fields so it lasts across scene loads: the current hole, sound
 * and music flags, the course to reopen in the menu, per-hole star flags and their count, and the
 * chosen ball color. Start copies saved values from PlayerPrefs into these fields, and
 * UpdatePlayerPrefs writes all of them back and saves. Booleans are stored as ints, 1 or 0, and
 * each star has its own key numbered from 1.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DataPasser
{
    /// <summary>
    /// One-based hole number; GameManager indexes its per-hole arrays with level - 1.
    /// </summary>
    public static int level = 1;

    //Sound Settings
    public static bool musicOn = true;
    public static bool soundOn = true;

    // Course whose hole select opens when returning to the menu scene
    public static string toHoleSelect = string.Empty;

    // Number of stars obtained in a level
    public static List<bool> DeepForestStars = new List<bool> { false, false, false, false, false, false, false, false, false };
    /// <summary>
    /// Kept next to the flags and saved with them; MadeInHole raises it only when a hole's flag
    /// turns from false to true.
    /// </summary>
    public static int DeepForestStarCount = 0;

    // Ball Color that was selected in the store
    public static string color = "red";

    // COLOR ASSIGNMENTS --------------------------------------
    // Hue in degrees, saturation and value out of 255, scaled to the 0..1 that HSVToRGB takes.
    public static Color red = Color.HSVToRGB(0 / 360f, 206 / 255f, 255 / 255f);
    public static Color blue = Color.HSVToRGB(206 / 360f, 245 / 255f, 177 / 255f);
    public static Color yellow = Color.HSVToRGB(61 / 360f, 195 / 255f, 255 / 255f);
    // --------------------------------------------------------

    public static void Start()
    {
        // The musicOn key is used as the sign that any save exists; without it the field defaults
        // above stay.
        if (PlayerPrefs.HasKey("musicOn"))
        {
            if (PlayerPrefs.GetInt("musicOn") == 1)
                musicOn = true;
            else
                musicOn = false;
            if (PlayerPrefs.GetInt("soundOn") == 1)
                soundOn = true;
            else
                soundOn = false;
            color = PlayerPrefs.GetString("color");

            DeepForestStarCount = PlayerPrefs.GetInt("DeepForestStarCount");
            // Only sets flags to true and never clears one already set in memory; index 0 reads
            // the key DeepForestStar1.
            for (int i = 0; i < 9; i++)
            {
                if (PlayerPrefs.GetInt("DeepForestStar" + (i + 1)) == 1)
                    DeepForestStars[i] = true;
            }
        }
    }

    public static void UpdatePlayerPrefs()
    {
        if (musicOn)
            PlayerPrefs.SetInt("musicOn", 1);
        else
            PlayerPrefs.SetInt("musicOn", 0);
        if (soundOn)
            PlayerPrefs.SetInt("soundOn", 1);
        else
            PlayerPrefs.SetInt("soundOn", 0);

        PlayerPrefs.SetInt("DeepForestStarCount", DeepForestStarCount);
        for (int i = 0; i < 9; i++)
        {
            if (DeepForestStars[i])
                PlayerPrefs.SetInt("DeepForestStar" + (i + 1), 1);
            else
                PlayerPrefs.SetInt("DeepForestStar" + (i + 1), 0);
        }

        PlayerPrefs.SetString("color", color);

        PlayerPrefs.Save();
    }



}
