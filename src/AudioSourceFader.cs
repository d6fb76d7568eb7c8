/*
 * Moves the sibling AudioSource's volume linearly toward DestVolume each frame and can destroy the
 * GameObject once the target is reached.
 */
using UnityEngine;

public class AudioSourceFader : MonoBehaviour
{
    private AudioSource audioSource;

    public float DestVolume { get; set; }
    public float FadeTime { get; set; }

    public bool DestroyAfter { get; set; }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();    
    }

    // Update is called once per frame
    void Update()
    {
        if (audioSource.volume < DestVolume)
        {
            // The step is deltaTime / FadeTime, so the rate is 1/FadeTime per second whatever the
            // distance. With FadeTime 2, going from 0 to 0.5 takes 1 s.
            audioSource.volume += (Time.deltaTime / FadeTime);
            if(audioSource.volume >= DestVolume)
            {
                audioSource.volume = DestVolume;
                // If the volume already equals DestVolume, neither branch runs, so DestroyAfter
                // never fires.
                if (DestroyAfter)
                    Destroy(gameObject);
            }
        }
        else if (audioSource.volume > DestVolume)
        {
            audioSource.volume -= (Time.deltaTime / FadeTime);
            if (audioSource.volume <= DestVolume)
            {
                audioSource.volume = DestVolume;
                if (DestroyAfter)
                    Destroy(gameObject);
            }
        }
    }
}
