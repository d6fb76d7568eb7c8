/*
 * Configures a serialized AudioSource on Start from the Sounds.Inst table by clip name and
 * randomizes pitch and start delay within the serialized ranges. It plays the source after the
 * delay if instantPlay is set, then removes this component.
 */
using UnityEngine;

public class AudioClipAssigner : MonoBehaviour
{
    [SerializeField]
    private string audioClipName;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private bool instantPlay;

    [SerializeField]
    private bool looping;
    
    [SerializeField]
    private float minPitch = 1f;
    [SerializeField]
    private float maxPitch = 1f;

    [SerializeField]
    private float minDelay;
    [SerializeField]
    private float maxDelay;

    // Start is called before the first frame update
    void Start()
    {
        // The first entry with a matching name wins; with no match the source keeps its existing
        // clip and volume.
        for(int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            if(Sounds.Inst.sounds[i].name == audioClipName)
            {
                audioSource.clip = Sounds.Inst.sounds[i].clip;
                audioSource.volume = Sounds.Inst.sounds[i].volume;
                break;
            }
        }

        float pitch = Random.Range(minPitch, maxPitch);
        audioSource.pitch = pitch;


        audioSource.loop = looping;

        float delayGiven = Random.Range(minDelay, maxDelay);
        Invoke("delayStartAudioSource", delayGiven);

        // Removing the component 0.1 s after the delay lets the pending Invoke run first, since
        // destroying a MonoBehaviour cancels its pending Invoke calls.
        Destroy(GetComponent<AudioClipAssigner>(), delayGiven + 0.1f);
    }

    void delayStartAudioSource()
    {
        // With instantPlay false, the source is configured but not started here.
        if(instantPlay)
            audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
