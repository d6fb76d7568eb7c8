/*
 * Lets the player rebind one entry of the shared input mapping by clicking assign and then
 * pressing something. ButtonAssignClick greys out the other rows and buttons, records gamepad axis
 * rest values and sets the waiting flag. Update then polls each frame, reading keyboard and mouse
 * when Device is -1 and the numbered gamepad otherwise, and writes the first input it detects into
 * mappings[inputMappingIndex]. finishWaitingForInput undoes the greying and refreshes the label,
 * whether a binding was made, back was pressed or six seconds passed. ElvizoInputMapping,
 * OtherMeshRenderers and OtherButtons must be set before use, and ElvizoInputMapping must be set
 * before InputMappingIndex.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Settings row that rebinds one entry of ElvizoInputMapping.mappings. Clicking assign starts a
/// capture of up to 6 seconds, and the first key, scroll, button or stick movement becomes the
/// binding.
/// </summary>
public class ElvizoInputSettingsElement : MonoBehaviour
{

    /// <summary>
    /// Input manager button names polled with GetButtonDown during a keyboard capture; the matched
    /// name is stored unchanged as the binding.
    /// </summary>
    [Header("Input Names")]
    [SerializeField] private string[] keyboardButtons;
    /// <summary>
    /// Gamepad button names without a device suffix: the number from ElvizoInputMapping.Device is
    /// appended both when polling and when storing, so device 1 polls and stores each name followed
    /// by 1.
    /// </summary>
    [SerializeField] private string[] gamepadButtons;
    /// <summary>
    /// Gamepad axis names, suffixed with the device number like the buttons; axesDefaultValues is
    /// indexed in step with this array.
    /// </summary>
    [SerializeField] private string[] gamepadAxes;
    /// <summary>
    /// Button name, suffixed with the device number, that ends a gamepad capture without changing
    /// the binding.
    /// </summary>
    [SerializeField] private string gamepadBackInputname;

    /// <summary>
    /// Put on the other rows and on this row's name while a capture runs; normalMaterial restores
    /// them.
    /// </summary>
    [Space]
    [Header("Settings")]
    [SerializeField] private Material greyMaterial;

    [Space]
    [Header("References")]
    [SerializeField] private TextMeshPro textMeshInputName;
    /// <summary>
    /// Shows the readable binding built by InputAssigned, or the press prompt while a capture runs.
    /// </summary>
    [SerializeField] private TextMeshPro textMeshInputAssigned;
    /// <summary>
    /// Its material at Start is kept as normalMaterial and is used to restore every greyed
    /// renderer.
    /// </summary>
    [SerializeField] private MeshRenderer meshRendererDisplayName;
    [SerializeField] private MeshRenderer meshRendererAssign;

    // button that opens up the panel
    [SerializeField] private ElvizoMenuButton selfButton;

    private Material normalMaterial;

    /// <summary>
    /// True between ButtonAssignClick and finishWaitingForInput; waitingForInputFor counts seconds
    /// since the click for the six second timeout.
    /// </summary>
    private bool waitingForInput = false;
    private float waitingForInputFor = 0f;

    [SerializeField] private float controlStickThresh = 0.02f;
    /// <summary>
    /// Full-scale axis step used by roundAxesValue and by the capture thresholds: with the default,
    /// a move counts once it reaches half of it (0.0345) and binds at once at one and a half times
    /// it (0.1035).
    /// </summary>
    [SerializeField] private float inputAxesMaxValue = 0.069f;
    /// <summary>
    /// Rounded rest value per gamepad axis, refreshed on each assign click so that axes idling off
    /// zero do not bind themselves; sized in Start.
    /// </summary>
    private float[] axesDefaultValues = new float[0];

    /// <summary>
    /// Seconds an axis has stayed past the half threshold without reaching the full one; reset on
    /// any frame in which no axis is past it.
    /// </summary>
    private float aboveAxeThreshFor = 0f;

    /// <summary>
    /// Stays -1 until InputMappingIndex is set; Update and finishWaitingForInput index mappings
    /// with it.
    /// </summary>
    private int inputMappingIndex = -1;

    private string inputName = "";
    private string inputAssigned = "";

    
    // Start is called before the first frame update
    void Start() {
        // Start must run before the first gamepad capture, because axesDefaultValues starts empty
        // and ButtonAssignClick writes into it by index.
        normalMaterial = meshRendererDisplayName.sharedMaterial;
        axesDefaultValues = new float[gamepadAxes.Length];
    }

    // Update is called once per frame
    void Update() {
        if (waitingForInput) {
            // Device -1 means keyboard and mouse; any other value is the gamepad number appended
            // to every gamepad input name.
            if (ElvizoInputMapping.Device == -1) {
                if (Input.GetKeyDown(KeyCode.Escape)) { // pressing escape is equal to backinput
                    finishWaitingForInput();
                } else {
                    // mouse scroll wheel
                    bool causedInput = false;
                    // Scroll is stored like an axis: value0 is 0 for rest and value1 is +0.1 or
                    // -0.1 by this frame's scroll direction, so a positive scroll gives 0.1.
                    if (Input.GetAxis("Mouse ScrollWheel") != 0) {
                        causedInput = true;
                        ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton("Mouse ScrollWheel");
						ElvizoInputMapping.mappings[inputMappingIndex].value0 = 0f;
                        ElvizoInputMapping.mappings[inputMappingIndex].value1 = Input.GetAxis("Mouse ScrollWheel") > 0 ? 0.1f : -0.1f;
                        finishWaitingForInput();
                    }

                    // The loop still runs after a scroll binding, but causedInput keeps it from
                    // rebinding. Named buttons take priority over the raw key fallback below.
                    for (int i = 0; i < keyboardButtons.Length; i++) {
                        if (Input.GetButtonDown(keyboardButtons[i]) && !causedInput) {
                            ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton(keyboardButtons[i]);
                            finishWaitingForInput();
                            causedInput = true;
                            break;
                        }
                    }

                    // Fallback for keys not in keyboardButtons: the first typed character gets the
                    // kc_ prefix, so pressing q stores kc_q. Keys that type no character leave
                    // inputString empty and are not captured here.
                    if (!causedInput && Input.anyKeyDown && Input.inputString.Length > 0) { // assume key press
                        ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton("kc_"+Input.inputString.Substring(0, 1));
                        finishWaitingForInput();
                    }
                }
            } else {
                // Back on the gamepad ends the capture and keeps the old binding.
                if (Input.GetButtonDown(gamepadBackInputname + ElvizoInputMapping.Device.ToString())) {
                    finishWaitingForInput();
                } else {
                    // The first matching button in array order wins.
                    for (int i = 0; i < gamepadButtons.Length; i++) {
                        if (Input.GetButtonDown(gamepadButtons[i] + ElvizoInputMapping.Device.ToString())) {
                            ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton(gamepadButtons[i] + ElvizoInputMapping.Device.ToString());
                            finishWaitingForInput();
                            break;
                        }
                    }

                    // for gamepad axes, do a bit of an advanced detecting
                    bool aboveThreshSomewhere = false;
                    // Each axis is compared with its rest value from ButtonAssignClick. A
                    // deflection of 1.5 times the max binds at once, and one of at least half
                    // binds after 0.3 s in total. With the default 0.069 and rest 0, a reading of
                    // 0.05 binds after 0.3 s and 0.11 binds at once. The timer gains one frame
                    // time per axis past half, so two moved axes reach 0.3 s sooner.
                    for (int i = 0; i < gamepadAxes.Length; i++) {
                        if (Mathf.Abs(Input.GetAxis(gamepadAxes[i] + ElvizoInputMapping.Device.ToString()) - axesDefaultValues[i]) >= inputAxesMaxValue*0.5f) {
                            aboveThreshSomewhere = true;
                            aboveAxeThreshFor += Time.deltaTime;
                            if (Mathf.Abs(Input.GetAxis(gamepadAxes[i] + ElvizoInputMapping.Device.ToString()) - axesDefaultValues[i]) >= inputAxesMaxValue * 1.5f) { // max found
                                ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton(gamepadAxes[i] + ElvizoInputMapping.Device.ToString());
                                // value0 keeps the rest value and value1 the rounded direction, so
                                // the binding records which way the axis was pushed, for example 0
                                // and -0.069 for a push to the negative side.
                                ElvizoInputMapping.mappings[inputMappingIndex].value0 = axesDefaultValues[i];
                                ElvizoInputMapping.mappings[inputMappingIndex].value1 = roundAxesValue(Input.GetAxis(gamepadAxes[i] + ElvizoInputMapping.Device.ToString()));
                                finishWaitingForInput();
                                break;
                            } else if (aboveAxeThreshFor >= 0.3f) { // started to raise axe but idk if all the way
                                ElvizoInputMapping.mappings[inputMappingIndex].SetAssignedButton(gamepadAxes[i] + ElvizoInputMapping.Device.ToString());
                                ElvizoInputMapping.mappings[inputMappingIndex].value0 = axesDefaultValues[i];
                                ElvizoInputMapping.mappings[inputMappingIndex].value1 = roundAxesValue(Input.GetAxis(gamepadAxes[i] + ElvizoInputMapping.Device.ToString()));
                                finishWaitingForInput();
                                break;
                            }
                        }
                    }

                    // didnt push the axe in any way, so reset the counter
                    if (!aboveThreshSomewhere) {
                        aboveAxeThreshFor = 0f;
                    }
                }
            }

            // to stop waiting
            waitingForInputFor += Time.deltaTime;
            // After six seconds the capture ends and the binding stays as it was.
            if (waitingForInputFor >= 6f) {
                finishWaitingForInput();
            }
        }
    }

    /// <summary>
    /// Shared exit for every capture outcome. It reloads the label from the mapping, so a timeout
    /// or back press shows the old binding again in place of the prompt, then clears the flag and
    /// undoes the greying from ButtonAssignClick.
    /// </summary>
    private void finishWaitingForInput() {
        InputAssigned = ElvizoInputMapping.mappings[inputMappingIndex].AssignedInput;
        waitingForInput = false;

        for (int i = 0; i < OtherMeshRenderers.Length; i++) {
            OtherMeshRenderers[i].sharedMaterial = normalMaterial;
        }
        for (int i = 0; i < OtherButtons.Length; i++) {
            OtherButtons[i].IsDisabled = false;
        }
        meshRendererDisplayName.sharedMaterial = normalMaterial;
    }

    // executed when the assign button is clicked
    public void ButtonAssignClick() {
        // A second click during a capture is ignored. Otherwise the prompt replaces the label and
        // the other rows and buttons are greyed and disabled, so only this row reacts. On a
        // gamepad each axis rest value is read and rounded: with the default max, a stick idling
        // at 0.04 is stored as 0.069.
        if (!waitingForInput) { // only if not waiting for a button
            textMeshInputAssigned.text = GenLanguage.Translate("(Press Button)");
            for (int i = 0; i < OtherMeshRenderers.Length; i++) {
                OtherMeshRenderers[i].sharedMaterial = greyMaterial;
            }
            for (int i = 0; i < OtherButtons.Length; i++) {
                OtherButtons[i].IsDisabled = true;
            }
            // store default values of axes
            if (ElvizoInputMapping.Device != -1) { // gamepad
                for (int i = 0; i < gamepadAxes.Length; i++) {
                    axesDefaultValues[i] = Input.GetAxis(gamepadAxes[i] + ElvizoInputMapping.Device.ToString());
                    axesDefaultValues[i] = roundAxesValue(axesDefaultValues[i]); // some gamepads have starting offsets
                }
            }
            meshRendererDisplayName.sharedMaterial = greyMaterial;
            waitingForInput = true;
            // Restarts the six second timeout.
            waitingForInputFor = 0f;
        }
    }

    // reference to mesh renderer to set its colour to grey - e.g. to visualize this is not possible right now
    public MeshRenderer[] SelfMeshRenderers {
        get {
            // Builds a new one-element array on each read.
            return new MeshRenderer[] { meshRendererDisplayName };
        }
    }
    /// <summary>
    /// Set by the owner to the other rows' renderers; it must be non-null before a capture, because
    /// both the start and the finish loops read its Length.
    /// </summary>
    public MeshRenderer[] OtherMeshRenderers {
        get;set;
    }
    // the button linked to this script
    public ElvizoMenuButton SelfButton {
        get {
            return selfButton;
        }
    }

    // a list of buttons because they all have to be disabled while waiting for input
    public ElvizoMenuButton[] OtherButtons {
        // Must be set before ButtonAssignClick or finishWaitingForInput runs, because both loop
        // over it.
        get;set;
    }

    /// <summary>
    /// Shared mapping through which every binding read and write in this class goes.
    /// </summary>
    public ElvizoInputMapping ElvizoInputMapping { get; set; }

    // the button from the mapping this one should change
    public int InputMappingIndex {
        // ElvizoInputMapping must be assigned before this index is set, since the setter reads
        // the mapping right away.
        set {
            // Setting the index also refreshes both labels from that entry's description and
            // current binding.
            inputMappingIndex = value;
            InputName = this.ElvizoInputMapping.mappings[inputMappingIndex].description;
            InputAssigned = this.ElvizoInputMapping.mappings[inputMappingIndex].AssignedInput;
        }
        get {
            return inputMappingIndex;
        }
    }

    /// <summary>
    /// Snaps a reading to -max, 0 or +max, splitting at plus or minus half of inputAxesMaxValue.
    /// With 0.069, -0.05 becomes -0.069, 0.03 becomes 0 and 0.04 becomes 0.069.
    /// </summary>
    private float roundAxesValue(float val) {
        float newVal = val;
        if (newVal <= -inputAxesMaxValue * 0.5f) {
            newVal = -inputAxesMaxValue;
        } else if (newVal > -inputAxesMaxValue * 0.5f && newVal < inputAxesMaxValue*0.5f) {
            newVal = 0f;
        } else if (newVal >= inputAxesMaxValue*0.5f) {
            newVal = inputAxesMaxValue;
        }
        return newVal;
    }

    public string InputName {
        get {
            return inputName;
        }
        set {
            inputName = value;
            // The raw name is kept; only the displayed text is translated.
            textMeshInputName.text = GenLanguage.Translate(inputName);
        }
    }
    public string InputAssigned {
        get {
            return inputAssigned;
        }
        set {
            inputAssigned = value;
            string newValue = inputAssigned;
            // Strips one trailing device digit from 0 to 3, so Gamepad_A1 shows as A.
            if (newValue.EndsWith("0") || newValue.EndsWith("1") || newValue.EndsWith("2") || newValue.EndsWith("3")) { // clear device from string
                newValue = newValue.Substring(0, newValue.Length - 1);
            }
            // extra handling for axes
            if (newValue == "Gamepad_StickL_X") {
                newValue = "X Axe";
            } else if (newValue == "Gamepad_StickL_Y") {
                newValue = "Y Axe";
            } else if (newValue.StartsWith("Keyboard_")) {
                newValue = newValue.Substring("Keyboard_".Length);
            } else if (newValue.StartsWith("kc_")) {
                newValue = newValue.Substring("kc_".Length);
            }
            else if (newValue == "Gamepad_StickR_X") {
                newValue = "X Axe (R)";
            } else if (newValue == "Gamepad_StickR_Y") {
                newValue = "Y Axe (R)";
            } else if (newValue == "Gamepad_A") {
                newValue = "A";
            } else if (newValue == "Gamepad_B") {
                newValue = "B";
            } else if (newValue == "Gamepad_X") {
                newValue = "X";
            } else if (newValue == "Gamepad_Y") {
                newValue = "Y";
            } else if (newValue == "Gamepad_SL") {
                newValue = "Shoulder Left";
            } else if (newValue == "Gamepad_SR") {
                newValue = "Shoulder Right";
            } else if (newValue == "Gamepad_Trigger") {
                newValue = "Trigger";
            } else if (newValue == "Mouse ScrollWheel") {
                newValue = "Scroll Wheel";
            }
            textMeshInputAssigned.text = GenLanguage.Translate(newValue);
        }
    }

}
