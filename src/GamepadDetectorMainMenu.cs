/*
 * Decides whether the main menu is driven by the mouse or by the first gamepad, and keeps the
 * related UI in step. Each frame it tracks how long mouse and gamepad have been idle; when the
 * inactive device is used while the active one rests, a prompt appears, and a confirming input
 * calls switchDevice, which rewires player 0's device, the gamepad cursor and the input manager's
 * force flags. It also polls joystick names every 0.2 s to fill four device slots and lights one
 * cube per slot on button input. While an override device is set, all detection pauses.
 */
using UnityEngine;

public class GamepadDetectorMainMenu : MonoBehaviour
{
    [Header("Settings")]
    [Space]
    [SerializeField]
    private float mouseStandStillChange = 1.5f;
    [SerializeField]
    private float gamepadStandStillChange = 1.5f;

    [Header("References")]
    [SerializeField]
    private GamepadCursor gamepadCursor;
    [SerializeField]
    private ElvizoAnim[] animsChangeToGamepad;
    [SerializeField]
    private ElvizoAnim[] animsChangeToMouse;
    [SerializeField]
    private ElvizoInputManager inputManager;
    [SerializeField]
    private ElvizoMenuRaycaster elvizoMenuRaycaster;
    [SerializeField]
    private MainMenuOptions mainMenuOptions;
    [SerializeField]
    private MeshRenderer[] gamepadInputCubes;
    [SerializeField]
    private Material materialNoInput;
    [SerializeField]
    private Material materialInput;
    [SerializeField]
    private string[] inputIDsCheckForInput;

    /// <summary>
    /// While this is true, slot 0 belongs to the keyboard, so several lookups below shift joystick
    /// numbers down by one.
    /// </summary>
    private bool isUsingMouse = true;
    private Vector3 oldMousePosition = Vector3.zero;
    private Vector2 oldGamepadPosition = Vector2.zero;
    private bool waitingForMouse = false;
    private bool waitingForGamepad = false;
    /// <summary>
    /// Seconds since each device was last used, updated in updateStillStandings.
    /// </summary>
    private float mouseStillFor = 0f;
    private float gamepadStillFor = 0f;
    /// <summary>
    /// Whether the app is using mouse and keyboard
    /// </summary>
    public bool IsKeyboardActive { get; protected set; } = true;
    private float checkConnectedGamepads = 0f;

    public const string keyboardDeviceName = "Keyboard";

    /// <summary>
    /// Four slots, with slot 0 being the first player.
    /// </summary>
    private string[] deviceNames = new string[4];
    // Start is called before the first frame update
    void Start()
    {
        // switchDevice, called next, uses elvizoInputManager, so this lookup must come first; the
        // menu starts in mouse mode.
        elvizoInputManager = FindObjectOfType<ElvizoInputManager>();

        // switch devices to align there settings
        switchDevice(true);
        
        // The prompts start fully transparent and hidden; switchDevice only toggles their
        // visibility.
        for (int i = 0; i < animsChangeToGamepad.Length; i++)
        {
            animsChangeToGamepad[i].Alpha = 0f;
            animsChangeToGamepad[i].Visible = false;
        }
        for (int i = 0; i < animsChangeToMouse.Length; i++)
        {
            animsChangeToMouse[i].Alpha = 0f;
            animsChangeToMouse[i].Visible = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(!useOverrideDevice)
        {
            updateStillStandings();
            checkInputDeviceChange();
            detectConnectedGamepadsAmount();
            checkForInputs();
        }
    }

    private void checkForInputs()
    {
        // The loop covers four slots, so gamepadInputCubes needs at least four entries.
        for(int i = 0; i < 4; i++)
        {
            bool hasInput = false;
            for(int j = 0; j < inputIDsCheckForInput.Length; j++)
            {
                // In mouse mode slot 0 is the keyboard and is never lit, and slot i reads joystick
                // i-1; for example, slot 2 checks buttons ending in "1". In gamepad mode slot i
                // reads joystick i.
                if (!isUsingMouse || i > 0)
                {
                    if (Input.GetButton(inputIDsCheckForInput[j] + (i + ((isUsingMouse? -1 : 0))).ToString()))
                    {
                        hasInput = true;
                        break;
                    }
                }
            }
            gamepadInputCubes[i].sharedMaterial = hasInput ? materialInput : materialNoInput;
        }
    }

    private void detectConnectedGamepadsAmount()
    {
        checkConnectedGamepads += Time.deltaTime;

        if(checkConnectedGamepads >= 0.2f)
        {
            checkConnectedGamepads = 0f;

            string[] currentGamepads = Input.GetJoystickNames();

            // For example, mouse mode with joysticks A and B yields Keyboard, A, B, ""; gamepad
            // mode yields A, B, "", "".
            deviceNames[0] = keyboardDeviceName;
            if (currentGamepads.Length > 0 && !isUsingMouse)
                deviceNames[0] = currentGamepads[0];

            for(int i = 1; i < deviceNames.Length; i++)
            {
                int j = i + (isUsingMouse ?  -1 : 0);
                if (j < currentGamepads.Length)
                {
                    deviceNames[i] = currentGamepads[j];
                }
                else
                {
                    deviceNames[i] = "";
                }
            }

            mainMenuOptions.SetActiveDevices(deviceNames);
        }
    }

    private ElvizoInputManager elvizoInputManager;

    private void switchDevice(bool switchToMouse)
    {
        // With an override the argument is ignored: mouse mode holds exactly when overrideDevice
        // is -1, and IsKeyboardActive keeps its previous value.
        if (useOverrideDevice)
        {
            isUsingMouse = overrideDevice == -1;
        }
        else
        {
            isUsingMouse = switchToMouse;
            IsKeyboardActive = isUsingMouse;
        }

        // Any pending prompt is cancelled and both prompt sets are hidden.
        waitingForGamepad = false;
        waitingForMouse = false;

        if (useOverrideDevice)
        {
            elvizoInputManager.ForceFirstPlayerKeyboard = isUsingMouse;
            elvizoInputManager.ForceFirstPlayerGamepad = !isUsingMouse;
        }
        else
        {
            elvizoInputManager.ForceFirstPlayerKeyboard = switchToMouse;
            elvizoInputManager.ForceFirstPlayerGamepad = !switchToMouse;
        }

        updateAnimsGamepad(false);
        updateAnimsMouse(false);

        // This is set before ControllerIndex below, because that setter reads this device to
        // decide IsActive.
        inputManager.PlayerInputs[0].Device = isUsingMouse ? -1 : 0;
        if(useOverrideDevice)
        {
            // A negative override device falls back to 0.
            gamepadCursor.OverrideDevice = overrideDevice >= 0 ? overrideDevice : 0;
        }
        else
        {
            gamepadCursor.OverrideDevice = -1;
            // IsActive and CursorVisible are then set from the mode, whatever this setter chose.
            gamepadCursor.ControllerIndex = 0;
        }
        gamepadCursor.IsActive = !isUsingMouse;
        gamepadCursor.CursorVisible = !isUsingMouse;
        elvizoMenuRaycaster.CursorVisible = true;
    }

    private bool useOverrideDevice = false;
    private int overrideDevice = -1;
    private bool overrideWasUsingMouse = true;

    public void OverrideUseDevice(int overrideDevice, int buttonIndex)
    {
        // Remembered so FinishUseOverrideDevice can return to the earlier mode.
        overrideWasUsingMouse = isUsingMouse;

        this.overrideDevice = overrideDevice;
        this.useOverrideDevice = true;

        gamepadCursor.ControllerIndex = buttonIndex;
        inputManager.PlayerInputs[buttonIndex].Device = overrideDevice;

        // The true here is ignored because the override flag is already set; the mode follows
        // overrideDevice.
        switchDevice(true);
    }

    public void FinishUseOverrideDevice()
    {
        useOverrideDevice = false;
        switchDevice(overrideWasUsingMouse);
    }

    private void checkInputDeviceChange()
    {
        // In mouse mode, an idle mouse past its threshold while the gamepad was used in the last
        // 0.1 s opens the gamepad prompt; the reverse, recent mouse use with an idle gamepad,
        // withdraws it. The animation changes only on the transition.
        if(isUsingMouse && mouseStillFor >= mouseStandStillChange && gamepadStillFor < 0.1f && !waitingForMouse)
        {
            if (!waitingForGamepad)
            {
                updateAnimsGamepad(true);
            }
            waitingForGamepad = true;
        }
        else if(isUsingMouse && mouseStillFor < 0.1f && gamepadStillFor >= gamepadStandStillChange)
        {
            if(waitingForGamepad)
            {
                updateAnimsGamepad(false);
            }
            waitingForGamepad = false;
        }

        // The mirror case for gamepad mode, which opens the mouse prompt.
        if(!isUsingMouse && mouseStillFor < 0.1f && gamepadStillFor >= gamepadStandStillChange && !waitingForGamepad)
        {
            if(!waitingForMouse)
            {
                updateAnimsMouse(true);
            }
            waitingForMouse = true;
        }
        else if(!isUsingMouse && mouseStillFor >= mouseStandStillChange && gamepadStillFor < 0.1f)
        {
            if(waitingForMouse)
            {
                updateAnimsMouse(false);
            }
            waitingForMouse = false;
        }

        // The confirming input is both shoulder buttons on gamepad 0, or the left mouse button.
        if(waitingForGamepad)
        {
            if(Input.GetButton("Gamepad_SL0") && Input.GetButton("Gamepad_SR0"))
            {
                switchDevice(false);
            }
        }
        else if(waitingForMouse)
        {
            if(Input.GetMouseButton(0))
            {
                switchDevice(true);
            }
        }
    }

    private void updateAnimsGamepad(bool shown)
    {
        for (int i = 0; i < animsChangeToGamepad.Length; i++)
        {
            animsChangeToGamepad[i].Visible = shown;
        }
    }

    private void updateAnimsMouse(bool shown)
    {
        for (int i = 0; i < animsChangeToMouse.Length; i++)
        {
            animsChangeToMouse[i].Visible = shown;
        }
    }

    private void updateStillStandings()
    {
        if(oldMousePosition != Input.mousePosition)
        {
            oldMousePosition = Input.mousePosition;
            mouseStillFor = 0f;
        }
        else
        {
            mouseStillFor += Time.deltaTime;
        }

        // Start counts as gamepad use and also marks the mouse as idle at once, so in mouse mode
        // the gamepad prompt can open on the same frame.
        if(Input.GetButton("Gamepad_Start0"))
        {
            gamepadStillFor = 0f;
            mouseStillFor = mouseStandStillChange;
        }

        // Only stick movement and the four face buttons of gamepad 0 count as gamepad activity.
        if (new Vector2(Input.GetAxis("Gamepad_StickL_X0"), Input.GetAxis("Gamepad_StickL_Y0")) != oldGamepadPosition
            || Input.GetButton("Gamepad_A0")
            || Input.GetButton("Gamepad_B0")
            || Input.GetButton("Gamepad_X0")
            || Input.GetButton("Gamepad_Y0"))
        {
            oldGamepadPosition = new Vector2(Input.GetAxis("Gamepad_StickL_X0"), Input.GetAxis("Gamepad_StickL_Y0"));
            gamepadStillFor = 0f;
        }
        else
        {
            gamepadStillFor += Time.deltaTime;
        }
    }
}
