/*
 * Plays a random clip at a random pitch after a random wait between minSeconds and maxSeconds, and
 * replays most clips once shortly afterward.
 */
using UnityEngine;

public class CubeGuller : MonoBehaviour
{
    [SerializeField]
    private float maxSeconds, minSeconds, timeUntilSound;
    [SerializeField]
    private AudioClip[] audioClips;
    private AudioSource audioSource;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        timeUntilSound = Random.Range(minSeconds, maxSeconds);
    }

    // Update is called once per frame
    void Update()
    {
        timeUntilSound -= Time.deltaTime;
        if (timeUntilSound <= 0)
        {
            CubeGulSounds();
        }
    }

    private void CubeGulSounds()
    {
        audioSource.pitch = Random.Range(0.8f, 1.2f);
        // The int overload excludes the upper bound, so every clip index can be picked.
        audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
        audioSource.Play();
        timeUntilSound = Random.Range(minSeconds, maxSeconds);

        // The fourth clip is never replayed, so the array needs at least four entries; other clips
        // replay after 0.5 to 3 seconds.
        if (audioSource.clip != audioClips[3])
        {
            float waitTime = Random.Range(0.5f, 3f);
            // Invoke finds the method by its name string, so renaming CubeGulSoundsAgain breaks
            // the replay.
            Invoke("CubeGulSoundsAgain", waitTime);
        }
    }

    private void CubeGulSoundsAgain()
    {
        audioSource.Play();
    }
}
