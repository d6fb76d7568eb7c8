/*
 * Keeps a spike plate hidden until a player steps on its button. A step sends passthrough byte 1
 * and resends it about every 0.9 seconds while the stepped flag is set. Receiving that byte
 * activates the trap once, raising and unflattening the plate over animationTime. Entering the
 * PRE_GAME, TRANSITION_TO_START or GAME state resets everything and moves the plate far below.
 * Serialize and DeSerialize append the button's world position and Euler rotation after the base
 * data.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleButtonTrap : Obstacle
{
    [Header("Settings")]
    [SerializeField] private float yTrapOffset = -1f;
    [SerializeField] private AnimationCurve goUpCurve;
    [SerializeField] private float animationTime = 1f;
    [SerializeField] private float buttonPressAnimationTime = 1f;
    [SerializeField] private AnimationCurve buttonPressCurve;

    [Header("References")]
    [Space]
    [SerializeField] private Transform spikePlateTransform;
    [SerializeField] private Transform buttonTransform;

    [SerializeField] private CanonBoostTrigger buttonTrigger;
    [SerializeField] private Transform buttonPressDownTransform;
    [SerializeField] private MeshRenderer triggerAreaVisible;

    /// <summary>
    /// Rest position of the plate, captured in Start and used as the animation's end point.
    /// </summary>
    private Vector3 spikePlateNormalPos = Vector3.zero;

    private bool isActivated = false;

    /// <summary>
    /// Set when a player presses the button; only resetTrap clears it.
    /// </summary>
    private bool isSteppedOn = false;
    private float counter = 0f;
    /// <summary>
    /// Rise progress from 0 to 1.
    /// </summary>
    private float s;
    /// <summary>
    /// Button press progress, running from 1 down to 0.
    /// </summary>
    private float buttonPressDownS;
    private GameState oldState = GameState.NONE;

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        spikePlateNormalPos = spikePlateTransform.localPosition;
        buttonTrigger.triggerEnter += ButtonTrigger_triggerEnter;
    }

    // Update is called once per frame
    void Update()
    {
        
        // Acts only when the state changes, so staying in GAME does not reset the trap every
        // frame.
        if (network != null && oldState != network.State) {
            if (network.State == GameState.PRE_GAME || network.State == GameState.TRANSITION_TO_START || network.State == GameState.GAME) {
                resetTrap();
            }
            oldState = network.State;
        }

        // Resends the activation while stepped on, so a receiver that missed the first message
        // still activates.
        counter += Time.deltaTime;
        if (counter >= 0.9f) {
            counter = 0f;
            if (isSteppedOn) {
                SendPassthroughData(new byte[] { 1 });
            }
        }

        if (isActivated) {
            // With animationTime 1 at 60 frames per second, s grows by about 0.0167 per frame and
            // is clamped at 1 after one second.
            s += Time.deltaTime / animationTime;
            s = Mathf.Clamp(s, 0, 1);
            // A curve value of 0 puts the plate yTrapOffset below rest, and 1 puts it at rest.
            spikePlateTransform.localPosition = Vector3.Lerp(spikePlateNormalPos + new Vector3(0, yTrapOffset, 0), spikePlateNormalPos, goUpCurve.Evaluate(s));
            // Only the y scale animates, from flat to full height.
            spikePlateTransform.localScale = Vector3.Lerp(new Vector3(1,0,1), new Vector3(1, 1, 1), goUpCurve.Evaluate(s));
        }

        if (buttonPressDownS > 0f) {
            // Sampling the curve at 1 - buttonPressDownS plays it forward while the counter runs
            // down.
            buttonPressDownS -= Time.deltaTime / buttonPressAnimationTime;
            buttonPressDownS = Mathf.Clamp(buttonPressDownS, 0, 1);
            buttonPressDownTransform.localPosition = new Vector3(0, buttonPressCurve.Evaluate(1 - buttonPressDownS), 0);
        }

    }

    public override EditableObstacle SetBeingEdited(bool isBeingEdited, bool enterQuickMode, CreditsManager creditsManager, ObstacleEditUI obstacleEditUI, Obstacle parentObstacle) {
        // Shows the trigger area only while the obstacle is being edited.
        if (triggerAreaVisible != null)
            triggerAreaVisible.enabled = isBeingEdited;

        return base.SetBeingEdited(isBeingEdited, enterQuickMode, creditsManager, obstacleEditUI, parentObstacle);
    }

    private void resetTrap() {
        Debug.Log("Trap resetted");
        s = 0f;
        buttonPressDownS = 0f;
        isActivated = false;
        isSteppedOn = false;
        spikePlateTransform.localScale = new Vector3(1f, 0f, 1f);
        // Parks the plate 1000 units below, out of play, until it is activated.
        spikePlateTransform.localPosition = new Vector3(0f, -1000f, 0f);
    }

    private void activateTrap() {
        s = 0f;
        // Scale is zero only until the next Update overwrites it through the rise lerp.
        spikePlateTransform.localScale = Vector3.zero;
        spikePlateTransform.localPosition = spikePlateNormalPos + new Vector3(0, yTrapOffset, 0);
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
        // Ignores empty data and any first byte other than 1. While the trap is active, repeated
        // 1s do nothing.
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

    /// <summary>
    /// Layout after the base bytes: position x, y, z, then Euler x, y, z, each a 4-byte float, 24
    /// bytes in all. BitConverter uses the machine's byte order.
    /// </summary>
    public override byte[] Serialize() {
        List<byte> bytes = new List<byte>(base.Serialize());

        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.position.x));
        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.position.y));
        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.position.z));

        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.rotation.eulerAngles.x));
        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.rotation.eulerAngles.y));
        bytes.AddRange(System.BitConverter.GetBytes(buttonTransform.rotation.eulerAngles.z));

        return bytes.ToArray();
    }

    /// <summary>
    /// Reads the same 24 bytes in the same order and returns the offset just past them.
    /// </summary>
    public override int DeSerialize(byte[] bytes) {
        int offset = base.DeSerialize(bytes);
        this.buttonTransform.position = new Vector3(System.BitConverter.ToSingle(bytes, offset),
                                                    System.BitConverter.ToSingle(bytes, offset + 4),
                                                    System.BitConverter.ToSingle(bytes, offset + 8));
        this.buttonTransform.rotation = Quaternion.Euler(new Vector3(System.BitConverter.ToSingle(bytes, offset+12),
                                                                     System.BitConverter.ToSingle(bytes, offset+16),
                                                                     System.BitConverter.ToSingle(bytes, offset+20)));
        return offset + 24;
    }

}
