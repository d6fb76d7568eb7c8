/*
 * Waits Delay seconds of frame time, then plays one sound through AudioManager.Play with the
 * settings held in its public fields. It destroys its own GameObject on the following frame.
 */
using UnityEngine;

public class AudioSourceDelayer : MonoBehaviour
{
    private float counter = 0f;
    private bool executed;

    public float Delay { get; set; }

    public int soundIndex;

    public Transform parentTrans;

    public string soundName;

    public bool looping;

    public float volume;

    public bool is3D;

    public Vector3 worldPosition;

    public float pitch;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!executed)
        {
            counter += Time.deltaTime;
            // Delay 0 plays on the first Update, so the public fields must be set before that
            // frame.
            if (counter >= Delay)
            {
                AudioManager.Play(soundIndex, looping, volume, 0f, is3D, worldPosition, soundName, parentTrans, pitch);
                executed = true;

            }
        }
        else
        {
            // Reached one frame after playing, which keeps the play call from repeating.
            Destroy(gameObject);
        }
    }
}
