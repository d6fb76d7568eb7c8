/*
 * Switches a spectating camera between following and free movement, from the button or the
 * player's spectate input. Switching works only in the game state and only while the camera is
 * already in one of the two spectate modes. Toggle flips the active flag, updates the label and
 * sets the camera mode. camModeChanged keeps the flag and label in step when the mode changes
 * elsewhere.
 */
using UnityEngine;
using TMPro;

public class SpectateFreeButton : MonoBehaviour
{
    [SerializeField] private CameraMovement camMovement;
    [SerializeField] private TextMeshPro buttonText;

    /// <summary>
    /// These are keys passed to GenLanguage.Translate. Index 0 is shown while following and index 1
    /// while in free mode.
    /// </summary>
    static string[] texts = new string[]
    {
        "@Free",
        "@Follow"
    };

    // Network
    private Network network;
    private ElvizoInputManager inputManager;


    private bool active = false;

    void Start()
    {
        inputManager = FindObjectOfType<ElvizoInputManager>();
        network = FindObjectOfType<Network>();
        camMovement.cameraModeChanged += camModeChanged;
    }

    void Update()
    {
        // Input is read from the slot matching the camera's splitscreen index.
        if (isAllowedToToggle() && inputManager.PlayerInputs[camMovement.SplitscreenPlayerIndex].GetSpectateModeDown())
        {
            Toggle();
        }
    }

    public void Toggle()
    {
        if (isAllowedToToggle())
        {
            active = !active;
            
            buttonText.text = GenLanguage.Translate(texts[active ? 1 : 0]);

            if (active)
            {
                camMovement.Mode = CameraMode.FREE_SPECTATE;
            }
            else
            {
                camMovement.Mode = CameraMode.SPECTATE;
            }
        }
    }

    private bool isAllowedToToggle()
    {
        return network.State == GameState.GAME && (camMovement.Mode == CameraMode.FREE_SPECTATE || camMovement.Mode == CameraMode.SPECTATE);
    }

    private void camModeChanged(CameraMode oldMode, CameraMode newMode)
    {
        // Only transitions between the two spectate modes adjust the flag, and any other mode
        // change leaves it as it was.
        if (oldMode == CameraMode.FREE_SPECTATE && newMode == CameraMode.SPECTATE)
        {
            if (active)
            {
                active = false;
                buttonText.text = GenLanguage.Translate(texts[active ? 1 : 0]);
            }
        }
        else if (oldMode == CameraMode.SPECTATE && newMode == CameraMode.FREE_SPECTATE)
        {
            if (!active)
            {
                active = true;
                buttonText.text = GenLanguage.Translate(texts[active ? 1 : 0]);
            }
        }
    }
}
