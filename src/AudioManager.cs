using UnityEngine;

/// <summary>
/// Plays the music and the button click; the first instance lives on across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    [SerializeField]
    private AudioSource music;
    [SerializeField]
    private AudioSource click;

    private void Awake()
    {
        // The menu scene loaded again brings a second one, which removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        DataPasser.Start();
        music.mute = !DataPasser.musicOn;
    }

    public void ButtonClick()
    {
        if (DataPasser.soundOn)
            click.Play();
    }

    public void ToggleSound()
    {
        DataPasser.soundOn = !DataPasser.soundOn;
        DataPasser.UpdatePlayerPrefs();
    }

    public void ToggleMusic()
    {
        DataPasser.musicOn = !DataPasser.musicOn;
        music.mute = !DataPasser.musicOn;
        DataPasser.UpdatePlayerPrefs();
    }
}
