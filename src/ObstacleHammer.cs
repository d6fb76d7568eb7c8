/*
 * Animates a hammer through a repeating cycle of fall, wait down, rise and wait up, driven by
 * SyncCounter. During GAME or PRE_GAME a time offset derived from the hammer's local position is
 * added; otherwise the offset is 0. STANDARD swings from 0 to 90 degrees about z. BOTH_SIDES
 * swings between -90 and 90 and strikes on each side. ROTATING also turns to a new yaw during the
 * up wait, chosen from the cycle number through getRand. Sounds play when the phase changes, only
 * while the last network state seen was GAME or PRE_GAME. Start selects the clips by name from
 * Sounds.Inst.
 */
using UnityEngine;

public class ObstacleHammer : Obstacle {

    [Header("Settings")]
    [SerializeField] private HammerMode hammerMode;
    [SerializeField] private float waitTime = 1f;
    [SerializeField] private float waitTimeDown = 1f;
    [SerializeField] private float hammerTime = 1f;
    [SerializeField] private float upTime = 1f;
    [SerializeField] private AnimationCurve curveFall;
    [SerializeField] private AnimationCurve curveUp;
    [SerializeField] private AnimationCurve curveRotateY;

    [Space]
    [Header("References")]
    [SerializeField] private Transform hammerTransform = null;
    [SerializeField] private AudioSource audioSource = null;
    [SerializeField] private AudioSource audioSourceWhoosh = null;

    private float rotateYTarget = 0f;
    private float oldRotateY = 0f;

    /// <summary>
    /// Starts true and is set by Network_GameStateChange on each state change.
    /// </summary>
    private bool soundActive = true;

    private AudioClip clipNormal;
    private AudioClip clipRotate;
    private AudioClip clipBothSides;
    private AudioClip clipWhoosh;

    /// <summary>
    /// Last phase a sound was handled for, so each phase entry plays at most once. It updates only
    /// while soundActive is true.
    /// </summary>
    private int oldStateHammer;


    // Start is called before the first frame update
    protected void Start()
    {
        base.Start();
        if (network)
            network.GameStateChange += Network_GameStateChange;

        // Clips are matched by exact name. audioSource.volume ends up from whichever of the three
        // hammer sounds comes last in the list.
        for (int i = 0; i < Sounds.Inst.sounds.Length; i++) {
            if (Sounds.Inst.sounds[i].name == "Hammer_Whoosh") {
                clipWhoosh = Sounds.Inst.sounds[i].clip;
                audioSourceWhoosh.volume = Sounds.Inst.sounds[i].volume;
            }
            else if (Sounds.Inst.sounds[i].name == "Hammer_Normal") {
                clipNormal = Sounds.Inst.sounds[i].clip;
                audioSource.volume = Sounds.Inst.sounds[i].volume;
            }
            else if (Sounds.Inst.sounds[i].name == "Hammer_Rotate") {
                clipRotate = Sounds.Inst.sounds[i].clip;
                audioSource.volume = Sounds.Inst.sounds[i].volume;
            }
            else if (Sounds.Inst.sounds[i].name == "Hammer_BothSides") {
                clipBothSides = Sounds.Inst.sounds[i].clip;
                audioSource.volume = Sounds.Inst.sounds[i].volume;
            }
        }
        if (hammerMode == HammerMode.STANDARD) {
            audioSource.clip = clipNormal;
        }
        else if (hammerMode == HammerMode.ROTATING) {
            audioSource.clip = clipRotate;
        } else if (hammerMode == HammerMode.BOTH_SIDES) {
            audioSource.clip = clipBothSides;
        }
        audioSourceWhoosh.clip = clipWhoosh;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState) {
        if (newState == GameState.GAME || newState == GameState.PRE_GAME)
            soundActive = true;
        else
            soundActive = false;
    }

    // Update is called once per frame
    protected void Update()
    {
        base.Update();
        // getRand is masked non-negative, so rnd is 0 to 999, and rnd / 100 shifts the cycle by 0
        // to 9.99 seconds. Hammers at different local positions therefore usually swing out of
        // step.
        float rnd = (float)(getRand((int)(transform.localPosition.x * 15f + transform.localPosition.y *21f + transform.localPosition.z * 31f)) %1000);
        if (network == null || (network.State != GameState.GAME && network.State != GameState.PRE_GAME)) rnd = 0;
        // Position within one cycle. Example with all four times at 1 s: the cycle is 4 s, and
        // SyncCounter 5.3 with rnd 0 gives time 1.3.
        float time = (this.SyncCounter + rnd / 100.0f) % (waitTime + waitTimeDown + hammerTime + upTime);
        if (hammerMode == HammerMode.STANDARD) {
            
            // calc for which part we are in right now, calcualte state/phase
            float fac = 1.0f - (hammerTime - time) / hammerTime;
            int state = 0;
            if (time >= hammerTime) {
                state++;
                fac = 1 - (waitTimeDown - (time - hammerTime)) / waitTimeDown;
                if (time >= hammerTime + waitTimeDown) {
                    state++;
                    fac = 1 - (upTime - (time - (hammerTime + waitTimeDown))) / upTime;
                    if (time >= hammerTime + waitTimeDown + upTime) {
                        state++;
                        fac = 1 - (waitTime - (time - (hammerTime + waitTimeDown + upTime))) / waitTime;
                    }
                }
            }
            // Whoosh plays when a fall starts (state 0) and the hit sound when the hammer lands
            // (state 1); the rise and up wait are silent.
            if (state != oldStateHammer && soundActive) {
                oldStateHammer = state;
                if (state == 1) // smash sound
                {
                    audioSource.Play();
                } else if (state == 0) {
                    audioSourceWhoosh.Play();
                }
            }
            // Clamping keeps curve inputs in 0..1 even if a phase time is 0 or the division
            // overshoots.
            fac = Mathf.Clamp(fac, 0f, 1f);

            if (state == 0) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, curveFall.Evaluate(fac) * 90f);
            } else if (state == 1) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            } else if (state == 2) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, 90f - curveUp.Evaluate(fac) * 90f);
            } else if (state == 3) {
                hammerTransform.localRotation = Quaternion.identity;
            }

        }
        else if (hammerMode == HammerMode.BOTH_SIDES) {

            // calc for which part we are in right now, calcualte state/phase
            float fac = 1.0f - (hammerTime - time) / hammerTime;
            int state = 0;
            if (time >= hammerTime) {
                state++;
                fac = 1 - (waitTimeDown - (time - hammerTime)) / waitTimeDown;
                if (time >= hammerTime + waitTimeDown) {
                    state++;
                    fac = 1 - (upTime - (time - (hammerTime + waitTimeDown))) / upTime;
                    if (time >= hammerTime + waitTimeDown + upTime) {
                        state++;
                        fac = 1 - (waitTime - (time - (hammerTime + waitTimeDown + upTime))) / waitTime;
                    }
                }
            }
            if (state != oldStateHammer && soundActive) {
                oldStateHammer = state;
                // This mode strikes on both sides, so states 1 and 3 play the hit and states 0 and
                // 2, both swings, play the whoosh.
                if (state == 1 || state == 3) {
                    audioSource.Play();
                }
                else if (state == 0 || state == 2) {
                    audioSourceWhoosh.Play();
                }
            }
            fac = Mathf.Clamp(fac, 0f, 1f);

            if (state == 0) {
                // The fall runs from -90 to 90, the rise from 90 back to -90, and the hammer rests
                // at -90 in state 3, ready for the next strike.
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, - 90f + curveFall.Evaluate(fac) * 180f);
            } else if (state == 1) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            } else if (state == 2) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, 90f - curveUp.Evaluate(fac) * 180f);
            } else if (state == 3) {
                hammerTransform.localRotation = Quaternion.Euler(0f, 0f, -90f);
            }
        }
        else if (hammerMode == HammerMode.ROTATING) {


            // The cycle number, counted with the same offset as time, seeds the new yaw, so all
            // clients pick the same direction for a given cycle.
            int rndFac = Mathf.FloorToInt((this.SyncCounter + rnd / 100.0f) / (waitTime + waitTimeDown + hammerTime + upTime));

            // calc for which part we are in right now, calcualte state/phase
            float fac = 1.0f - (hammerTime - time) / hammerTime;
            int state = 0;
            if (time >= hammerTime) {
                state++;
                fac = 1 - (waitTimeDown - (time - hammerTime)) / waitTimeDown;
                if (time >= hammerTime + waitTimeDown) {
                    state++;
                    fac = 1 - (upTime - (time - (hammerTime + waitTimeDown))) / upTime;
                    if (time >= hammerTime + waitTimeDown + upTime) {
                        // calc Random Target Rotation
                        rotateYTarget = getRand(rndFac) % 360;
                        state++;
                        fac = 1 - (waitTime - (time - (hammerTime + waitTimeDown + upTime))) / waitTime;
                    } else {
                        // set old target rotation
                        oldRotateY = rotateYTarget;
                    }
                }
            }
            if(state != oldStateHammer && soundActive) {
                oldStateHammer = state;
                if(state == 1) // smash sound
                {
                    audioSource.Play();
                } else if (state == 0) {
                    audioSourceWhoosh.Play();
                }
            }
            fac = Mathf.Clamp(fac, 0f, 1f);


            if (state == 0) {
                hammerTransform.localRotation = Quaternion.Euler(0f, rotateYTarget, curveFall.Evaluate(fac) * 90f);
            } else if (state == 1) {
                hammerTransform.localRotation = Quaternion.Euler(0f, rotateYTarget, 90f);
            } else if (state == 2) {
                hammerTransform.localRotation = Quaternion.Euler(0f, rotateYTarget, 90f - curveUp.Evaluate(fac) * 90f);
            } else if (state == 3) {

                // Vector2.Lerp clamps t to 0..1, so this is a clamped blend of the two yaws using
                // the curve value.
                float rotY = Vector2.Lerp(new Vector2(oldRotateY, 0), new Vector2(rotateYTarget, 0), curveRotateY.Evaluate(fac)).x;
                    hammerTransform.localRotation = Quaternion.Euler(0f, rotY, 0f);
            }

        }

    }

    /// <summary>
    /// A linear congruential step. In an unchecked context the int multiply wraps, and the
    /// 0x7FFFFFFF mask clears the sign bit, so the result is 0 to 2147483647 and the same input
    /// always gives the same output.
    /// </summary>
    public static int getRand(int val)
    {
        return (val * 1103515245 + 12345) & 0x7FFFFFFF;
    }
}
