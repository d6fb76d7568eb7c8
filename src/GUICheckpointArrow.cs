/*
 * Points a GUI arrow from the player toward the player's next checkpoint, and can pulse its scale
 * to draw attention. Update does nothing until setPlayer has supplied the checkpoint manager and a
 * camera is assigned. Each frame it then takes a yaw from the horizontal angle between the target
 * and the camera's forward, and a pitch from the target's height. When no checkpoint remains and
 * the player is in the goal, the arrow switches itself off.
 */
using UnityEngine;

public class GUICheckpointArrow : MonoBehaviour
{
	[Space]
	[Header("References")]
	[SerializeField] private CameraMovement gameCamera;
	
	[Header("Settings")]
	[SerializeField] private float blinkingSpeed = 1f;
	[SerializeField] private float blinkScaleupDestScale = 2f;
    /// <summary>
    /// Inside this distance the pitch is scaled down linearly, so the arrow flattens as the player
    /// closes in.
    /// </summary>
    private static float distThreshold = 30f;

    private PlayerCheckpointManager player;
    /// <summary>
    /// Blink phase in radians, kept in [0, 2π). A phase of 0 means the resting scale of 1.
    /// </summary>
    private float blinkingS;
	private bool isBlinking;
    public void setPlayer(PlayerCheckpointManager checkpointManager)
    {
        this.player = checkpointManager;
    }

    void Start ()
    {
        
	}

	void Update ()
	{
		if (gameCamera != null && player != null)
        {
            Vector3 startPos = player.transform.position;
            Checkpoint nextCheckpoint = player.getNextCheckpoint();
            if (nextCheckpoint != null)
            {
                Vector3 v = nextCheckpoint.transform.position - startPos;
                float distanceTo = v.magnitude;

                Vector3 camForward = gameCamera.transform.rotation * Vector3.forward;

				Vector2 dir1 = new Vector2(v.x, v.z);
				Vector2 dir2 = new Vector2(camForward.x, camForward.z);
                float anglez = Vector2.SignedAngle(dir1, dir2);

                float dist1 = dir1.magnitude;
                // For v = (4, 3, 0), dist1 = 4 and distanceTo = 5, so acos(0.8) ≈ 36.9°. It is
                // negated because the target is above, and a negative X rotation tilts the forward
                // axis upward in Unity.
                float angley = Mathf.Rad2Deg * Mathf.Acos(dist1 / distanceTo);
                if(v.y > 0f)
                {
                    angley = -angley;
                }

				float scaleRate = 1f;
				if ( distanceTo < distThreshold )
				{
					// At 5 units away the rate is 5/30, so a pitch of -36.9° becomes about -6.1°.
					scaleRate = distanceTo / distThreshold;
				}

                this.transform.rotation = Quaternion.Euler(angley * scaleRate, anglez, 0f);
            if(isBlinking)
            {
                this.blinkingS += Time.deltaTime * blinkingSpeed;
                if(blinkingS >= 2f * Mathf.PI)
                {
                    blinkingS -= 2f * Mathf.PI;
                }

                // Scale is 1 at phase 0 and blinkScaleupDestScale at phase π. With the defaults it
                // swings from 1 to 2 and back over 2π/blinkingSpeed ≈ 6.3 seconds.
                this.transform.localScale = new Vector3(1f, 1f, 1f) * ((Mathf.Cos(blinkingS) * -0.5f + 0.5f) * (this.blinkScaleupDestScale - 1f) + 1f);
            }
            else
            {
                // After blinking is switched off, the current cycle finishes. At the wrap the
                // phase is set to 0, the scale lands on exactly 1, and later frames skip this
                // block.
                if(blinkingS > 0f)
                {

                    this.blinkingS += Time.deltaTime * blinkingSpeed;
                    if(blinkingS >= 2f * Mathf.PI)
                    {
                        blinkingS = 0f;
                    }
                    this.transform.localScale = new Vector3(1f, 1f, 1f) * ((Mathf.Cos(blinkingS) * -0.5f + 0.5f) * (this.blinkScaleupDestScale - 1f) + 1f);
                }
            }
            }
            else
            {
                // After deactivation, Update stops running until something reactivates the object.
                if(player.inGoal())
                    this.gameObject.SetActive(false);
            }
        }
	}

	public bool IsBlinking
	{
		get { return this.isBlinking; }
		set {
            bool last = this.isBlinking;
            this.isBlinking = value;
            // Only a false-to-true change restarts the phase, so setting true again mid-pulse does
            // not make the scale jump.
            if ( isBlinking && !last )
                this.blinkingS = 0f;
        }
	}
}
