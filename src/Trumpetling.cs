/*
 * Plays a trumpet animation and a random horn sound at random intervals. Each countdown lasts a
 * random time between minTime and maxTime. When it runs out, the animator flag is raised for 0.3
 * seconds and a temporary 3D audio object is spawned, then destroyed after its clip ends.
 */
using UnityEngine;

public class Trumpetling : MonoBehaviour
{
    [SerializeField]
    private float minTime = 5;
    [SerializeField]
    private float maxTime = 15;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private float soundMinDistance = 6f;
    [SerializeField]
    private float minPitch = 0.8f;
    [SerializeField]
    private float maxPitch = 1.3f;

    private float waitFor = 0;
    // Start is called before the first frame update
    void Start()
    {
        waitFor = UnityEngine.Random.Range(minTime, maxTime);
    }

    // Update is called once per frame
    void Update()
    {
        waitFor -= Time.deltaTime;
        if (waitFor <= 0)
        {
            animator.SetBool("isTrompeting", true);
            // Invoke finds the method by its name string, so renaming resetAnimBool stops the flag
            // from being reset.
            Invoke("resetAnimBool", 0.3f);
            waitFor = UnityEngine.Random.Range(minTime, maxTime);

            // create simple sound
            GameObject audioObj = new GameObject("Audio Source");
            audioObj.transform.position = transform.position;
            AudioSource audioSource = audioObj.AddComponent<AudioSource>();
            audioSource.minDistance = this.soundMinDistance;
            audioSource.pitch = UnityEngine.Random.Range(this.minPitch, this.maxPitch);
            // The int overload of Random.Range excludes its upper bound, so the index is valid
            // whenever horns is non-empty.
            AudioClip clip = Horns.Inst.horns[UnityEngine.Random.Range(0, Horns.Inst.horns.Length)].clip;
            audioSource.clip = clip;
            audioSource.spatialBlend = 1f;
            audioSource.loop = false;
            audioSource.Play();
            // Playback time is clip length divided by pitch, plus a margin. A 2 s clip at pitch
            // 1.25 plays for 1.6 s, so the object lives 1.7 s.
            Destroy(audioObj, clip.length / audioSource.pitch + 0.1f);
        }
    }

    private void resetAnimBool() 
    {
        animator.SetBool("isTrompeting", false);
    }
}
