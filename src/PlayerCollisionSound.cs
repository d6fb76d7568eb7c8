/*
 * Plays a player's tumbling and falling sounds: Start collects every sound whose name starts with
 * "Cube Dot" and the looping "Wind Fall Down" clip from the shared Sounds list, Update sets the
 * wind volume from downward speed, and OnCollisionStay plays a random Cube Dot sound each time the
 * body has turned far enough while touching something, also sending it through Network.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerCollisionSound : MonoBehaviour
{
    [SerializeField]
    [Header("Settings")]
    private float angleSound = 75;

    [SerializeField]
    private float downSpeedMax = 5;

    [Header("References")]
    [SerializeField]
    private AudioSource audioSourceWind;

    private PlayerMovement playerMovement;
    private int[] soundIndices;
    private float[] soundVolumes;
    private Quaternion lastRot = Quaternion.identity;
    private Network network;

    float windVolume = 1;

    // Start is called before the first frame update
    void Start()
    {
        network = FindObjectOfType<Network>();

        playerMovement = GetComponent<PlayerMovement>();
        List<int> cubeDotSndIndices = new List<int>();
        List<float> cubeDotSndVolumes = new List<float>();
        for(int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            if(Sounds.Inst.sounds[i].name.StartsWith("Cube Dot"))
            {
                cubeDotSndIndices.Add(i);
                cubeDotSndVolumes.Add(Sounds.Inst.sounds[i].volume);
            }
        }
        soundIndices = cubeDotSndIndices.ToArray();
        soundVolumes = cubeDotSndVolumes.ToArray();

        for (int i = 0; i < Sounds.Inst.sounds.Length; i++)
        {
            if (Sounds.Inst.sounds[i].name == "Wind Fall Down")
            {
                audioSourceWind.clip = Sounds.Inst.sounds[i].clip;
                windVolume = Sounds.Inst.sounds[i].volume;
                break;
            }
        }
        audioSourceWind.loop = true;
        audioSourceWind.Play();
    }

    // Update is called once per frame
    void Update()
    {
        float downSpeed = -playerMovement.Velocity.y;
        if(downSpeed < 0)
        {
            downSpeed = 0;
        }

        // Target volume grows linearly with fall speed up to downSpeedMax; with the default 5,
        // falling at 2.5 gives 0.5 and 5 or faster gives 1.
        float destinationWindVolume = downSpeed / downSpeedMax;
        destinationWindVolume = Mathf.Clamp(destinationWindVolume, 0, 1);

        // The volume moves toward the target by at most 2 per second and is then scaled by the
        // clip's configured volume.
        audioSourceWind.volume = Vector2.MoveTowards(new Vector2(audioSourceWind.volume, 0f), new Vector2(destinationWindVolume, 0), Time.deltaTime * 2).x * windVolume;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.isTrigger)
            return;
    }

    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.isTrigger)
            return;

        // A sound plays only after the rotation has changed by angleSound degrees, 75 by default,
        // since the last one, so a tumbling cube in contact clicks once per such turn.
        if (Quaternion.Angle(transform.rotation, lastRot) >= angleSound)
        {
            lastRot = transform.rotation;
            // One random index picks both the sound and its configured volume, used by the local
            // play and the network message alike.
            int id = Random.Range(0, soundIndices.Length);
            int soundIndex = soundIndices[id];
            AudioManager.Play(soundIndex, false, soundVolumes[id], 0, true, transform.position, "CUBE DOT");
            network.SendPlaySound(playerMovement.SplitscreenID, soundIndex, transform.position, playerMovement.SplitscreenID, soundVolumes[id]);
        }
    }
}
