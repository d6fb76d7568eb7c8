/*
 * Turns a trail on while the owning player's speed is at least velocityThresh and keeps it beside
 * the player, offset sideways and lowered by downOffset. Start looks in the parents for
 * PlayerMovement, then OtherPlayer, then HighlightsPlayer, and Update reads velocity from the
 * first one found. With emitSound set, a looping clip fades in as speed rises above the threshold.
 */
using UnityEngine;

public class SlipstreamParticlesControl : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float velocityThresh = 21f;

    [SerializeField]
    private float sideOffset = 0.11f;

    [SerializeField]
    private float downOffset = -0.09f;

    [SerializeField]
    private bool emitSound = false;

    [Space]
    [Header("References")]
    [SerializeField]
    private AudioSource audioSource;

    private TrailRenderer trailRenderer;

    private PlayerMovement playerMovement;
    private OtherPlayer otherPlayer;
    private HighlightsPlayer highlightsPlayer;

    private Transform parent;


    private void Start()
    {
        parent = transform.parent;
        trailRenderer = GetComponent<TrailRenderer>();
        playerMovement = GetComponentInParent<PlayerMovement>();
        if (playerMovement == null)
        {
            otherPlayer = GetComponentInParent<OtherPlayer>();
            if (otherPlayer == null)
            {
                highlightsPlayer = GetComponentInParent<HighlightsPlayer>();
            }
        }

        if (emitSound)
        {
            audioSource.loop = true;
            // The clip and volume are looked up by name; if nothing matches, the audio source
            // keeps the clip it already had and still starts playing.
            for (int i = 0; i < Sounds.Inst.sounds.Length; i++)
            {
                if (Sounds.Inst.sounds[i].name == "Ground_Slipstream_Sliding")
                {
                    audioSource.clip = Sounds.Inst.sounds[i].clip;
                    audioSource.volume = Sounds.Inst.sounds[i].volume;
                    break;
                }
            }

            audioSource.Play();
        }
    }

    private void Update()
    {
        Vector3 velocity = Vector3.zero;

        //look up references
        if (playerMovement != null)
        {
            velocity = playerMovement.Velocity;
        }
        else if (otherPlayer != null)
        {
            velocity = otherPlayer.Velocity;
        }
        else
        {
            // Reached only when neither of the first two owners was found, so this depends on a
            // HighlightsPlayer existing in the parents.
            velocity = highlightsPlayer.Velocity;
        }

        //check threshold
        bool show = (velocity.magnitude >= velocityThresh);

        if (emitSound)
        {
            // The target volume rises from 0 at the threshold to 1 at 0.5 above it; with threshold
            // 21, a speed of 21.25 gives 0.5. MoveTowards limits the change to 4 per second, so a
            // full fade takes 0.25 s.
            float volGoal = Mathf.Clamp((velocity.magnitude - velocityThresh) * 2, 0, 1f);
            audioSource.volume = Vector2.MoveTowards(new Vector2(audioSource.volume, 0), new Vector2(volGoal, 0), Time.deltaTime * 4).x;
        }

        //show particles
        trailRenderer.emitting = show;

        //position at sides
        Vector3 sideVec = Vector3.Cross(Vector3.up, velocity);
        // Crossing up with velocity gives a horizontal vector perpendicular to the motion. At zero
        // velocity its normalized form is zero, so only the down offset applies.
        transform.position = parent.position + sideVec.normalized * sideOffset + new Vector3(0, downOffset, 0);
    }
}
