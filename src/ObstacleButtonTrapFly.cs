/*
 * Rotates a set of spike plates when a player steps on a button, using the same passthrough byte 1
 * scheme: sent on the step and resent about every 0.9 seconds while stepped on. Activation drives
 * each plate's local x angle from goUpCurve over animationTime. When the animation completes, the
 * trap resets to the rotations captured in Start, so it can fire again. Entering the PRE_GAME,
 * TRANSITION_TO_START or GAME state also resets it.
 */
using UnityEngine;

/// <summary>
/// What it does:
/// 
/// A trap where the button, when pressed, makes the trap fly
/// to the button.
/// </summary>
public class ObstacleButtonTrapFly : Obstacle
{
    [Header("Settings")]
    [SerializeField] private float animationTime = 1f;
    [SerializeField] private float buttonPressAnimationTime = 1f;
    [SerializeField] private AnimationCurve goUpCurve;
    [SerializeField] private AnimationCurve buttonPressCurve;

    [Header("References")]
    [Space]
    [SerializeField] private Transform[] spikePlateTransforms;
    [SerializeField] private Transform buttonTransform;

    [SerializeField] private CanonBoostTrigger buttonTrigger;
    [SerializeField] private Transform buttonPressDownTransform;

    private bool isActivated = false;

    private bool isSteppedOn = false;
    private float counter = 0f;
    private float s;
    private float buttonPressDownS;
    private GameState oldState = GameState.NONE;
    /// <summary>
    /// Starting local rotation of each plate. Its y and z are kept during the animation and all
    /// three are restored on reset.
    /// </summary>
    private Vector3[] spikePlateEulerAngles;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();

        // Assumes spikePlateTransforms is set, because its length sizes the captured rotations.
        spikePlateEulerAngles = new Vector3[spikePlateTransforms.Length];
        for (int i = 0; i < spikePlateTransforms.Length; i++) {
            spikePlateEulerAngles[i] = spikePlateTransforms[i].localRotation.eulerAngles;
        }

        buttonTrigger.triggerEnter += ButtonTrigger_triggerEnter;
    }

    // Update is called once per frame
    void Update()
    {
        // Resets only when the state changes into one of the listed states.
        if (network != null && oldState != network.State) {
            if (network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START || network.State == GameState.GAME) {
                resetTrap();
            }
            oldState = network.State;
        }

        // Keeps resending while isSteppedOn is set. Because a finished animation clears that flag,
        // resends stop after one flight.
        counter += Time.deltaTime;
        if (counter >= 0.9f) {
            counter = 0f;
            if (isSteppedOn) {
                SendPassthroughData(new byte[] { 1 });
            }
        }

        if (isActivated) {
            s += Time.deltaTime / animationTime;
            s = Mathf.Clamp(s, 0, 1);
            for (int i = 0; i < spikePlateTransforms.Length; i++) {
                // The curve value is used directly as the x angle in degrees. For example, a curve
                // value of 90 at s = 1 tilts each plate to 90 degrees on x.
                spikePlateTransforms[i].localRotation = Quaternion.Euler(new Vector3(goUpCurve.Evaluate(s), spikePlateEulerAngles[i].y, spikePlateEulerAngles[i].z));
            }

            // Resets in the same frame the animation completes, so the plates return to their
            // captured rotations at once.
            if (s >= 1) {
                resetTrap();
            }
        }

        if (buttonPressDownS > 0f) {
            buttonPressDownS -= Time.deltaTime / buttonPressAnimationTime;
            buttonPressDownS = Mathf.Clamp(buttonPressDownS, 0, 1);
            buttonPressDownTransform.localPosition = new Vector3(0, buttonPressCurve.Evaluate(1 - buttonPressDownS), 0);
        }

    }

    private void resetTrap() {
        Debug.Log("Trap resetted");
        s = 0f;
        buttonPressDownS = 0f;
        isActivated = false;
        isSteppedOn = false;
        for (int i = 0; i < spikePlateTransforms.Length; i++) {
            spikePlateTransforms[i].localRotation = Quaternion.Euler(spikePlateEulerAngles[i]);
        }
    }

    /// <summary>
    /// Only rewinds progress; Update applies the rotation.
    /// </summary>
    private void activateTrap() {
        s = 0f;
    }

    private void ButtonTrigger_triggerEnter(Collider c) {
        if (c.tag == "Player") {
            if (c.GetComponent<PlayerMovement>() != null) {
                // Restarts the press animation only after the previous one has finished.
                if (buttonPressDownS <= 0) {
                    buttonPressDownS = 1f;
                }
                isSteppedOn = true;
                SendPassthroughData(new byte[] { 1 });
            }
        }
    }

    public override void ReceivePassthroughData(byte[] data) {
        // Ignores empty data, other first bytes and repeats while the flight is in progress.
        if (data.Length >= 1) {
            if (data[0] == 1) {
                if (!isActivated) {
                    AudioManager.Play("Trap_Activated", false, -1f, 0f, true, transform.position);
                    Debug.Log("Trap activated");
                    isActivated = true;
                    activateTrap();
                }
            }
        }
    }
    public Transform GetButtonTarget() {
        return buttonTransform;
    }
}
