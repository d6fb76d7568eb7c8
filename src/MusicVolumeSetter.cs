using UnityEngine;

/// <summary>
/// Drives a plain AudioSource on the same object. It applies the saved music volume on start and
/// registers with the options menu if one exists.
/// </summary>
public class MusicVolumeSetter : MonoBehaviour
{
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();

        MainMenuOptionsSound mainMenuOptionsSound = FindObjectOfType<MainMenuOptionsSound>();
        if (mainMenuOptionsSound)
            mainMenuOptionsSound.MusicVolumeSetters.Add(this);

        float volume = (float)FileManager.GetValue("options-sound-volumemusic", 1f);
        audioSource.volume = volume;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RefreshVolume(float newVolume)
    {
        // Set directly, with no fade.
        audioSource.volume = newVolume;
    }
}
