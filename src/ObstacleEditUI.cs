/*
 * Runs the panel that is shown while a placed obstacle is being edited. Show slides the panel in
 * and stores the obstacle, and Hide slides it out unless a short reset lock is running. The button
 * handlers confirm, delete, reset, or cycle the translation mode. Each frame, Update counts down
 * that lock, lets a gamepad step through four buttons, and swaps the grid sprites based on the
 * toggle combined with a held snap key. TranslationMode is the shared state: on each change it
 * wraps the value, swaps the mode icon, sets camera blocking on the selector and forwards the
 * value to the edited obstacle.
 */
using UnityEngine;
using TMPro;

public class ObstacleEditUI : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] Sprite[] spritesTranslationModes;
    [SerializeField] Sprite spriteCameraMode;

    [Space]
    [Header("References")]
    [SerializeField] ObstaclePlacer obstaclePlacer;
    [SerializeField] Transform posVisible;
    [SerializeField] Transform posInvisible;
    [SerializeField] SpriteRenderer spriteRendererRotateMode;
    [SerializeField] ElvizoMenuButton[] buttons;
    [SerializeField] ObstacleSelector obstacleSelector;
    [SerializeField] SpriteRenderer spriteRendererGridOn;
    [SerializeField] SpriteRenderer spriteRendererGridOff;
    [SerializeField] CreditsManager creditsManager;
    [SerializeField] TextMeshPro obstacleCostText;
    [SerializeField] Transform confirmButton;

    [Space]
    [Header("Prefabs")]
    [SerializeField] GameObject prefabObstacleSelButtonPulser;

    /// <summary>
    /// Number of translation modes the button cycles through; spritesTranslationModes is indexed by
    /// mode, so it needs at least this many entries.
    /// </summary>
    int amountOfModes = 2;
    /// <summary>
    /// -1 is the camera mode, shown with spriteCameraMode. Show briefly writes -2 so that its next
    /// assignment of -1 counts as a change.
    /// </summary>
    int translateMode = -1;

    ElvizoAnim selfAnim;
    ElvizoInputManager inputManager;
    int buttonSelIndex = 0;
    /// <summary>
    /// Set by Show when the player's Device is not -1. While set, mode -1 is part of the cycle
    /// instead of being clamped to 0.
    /// </summary>
    bool additionalCamMode = false;
    /// <summary>
    /// Seconds during which Hide does nothing; a reset sets it to 0.3.
    /// </summary>
    float unhideableFor = 0f;
    Obstacle currentObstacle;
    EditableObstacle currentEditableObstacle;
    bool isGridOn = false;
    bool isGridOverrideButtonDown = false;
    /// <summary>
    /// Starts true while IsGridCurrentlyOn starts false, so the first Update sees a difference and
    /// sets both grid sprites.
    /// </summary>
    bool wasGridCurrentlyOn = true;
    GameObject instConfirmButtonPulser;
    bool isConfirmBlinking = false;

    // Start is called before the first frame update
    void Start()
    {
        inputManager = FindObjectOfType<ElvizoInputManager>();

        selfAnim = GetComponent<ElvizoAnim>();
        // Both the transform and the animation target go to the hidden anchor, so the panel starts
        // hidden instead of animating away from its scene position.
        selfAnim.transform.position = posInvisible.position;
        selfAnim.Position = posInvisible.position;

        //update translate mode visuals and settings
        TranslationMode = translateMode;
        switchGridOnOff(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down the Hide lock and clamps it at zero.
        if (unhideableFor > 0)
        {
            unhideableFor -= Time.deltaTime;
            if (unhideableFor < 0)
                unhideableFor = 0;
        }

        // Gamepad navigation runs only while an obstacle is being edited and the player's Device
        // is not -1.
        if (currentObstacle != null && inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1)
            handleGamepadButtonSelector();

        //override grid sprite-mode when space is pressed
        isGridOverrideButtonDown = inputManager.PlayerInputs[SplitscreenPlayerIndex].GetGridSnapHoldDown();

        // The sprite objects are toggled only when the combined grid state changes, not every
        // frame.
        if (IsGridCurrentlyOn != wasGridCurrentlyOn)
        {
            wasGridCurrentlyOn = IsGridCurrentlyOn;

            spriteRendererGridOff.gameObject.SetActive(!IsGridCurrentlyOn);
            spriteRendererGridOn.gameObject.SetActive(IsGridCurrentlyOn);
        }
    }

    public void Show(Obstacle currentObstacle, EditableObstacle editableObstacle)
    {
        this.currentObstacle = currentObstacle;
        this.currentEditableObstacle = editableObstacle;

        selfAnim.Position = posVisible.position;

        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1)
        {
            //activate additional movement cam
            additionalCamMode = true;
            // Writing the field to -2 and then the property to -1 forces a change. The setter
            // therefore runs in camera mode: it shows the camera sprite, leaves camera movement
            // unblocked and sends -1 to the edited obstacle.
            translateMode = -2;
            TranslationMode = -1;

            //set first button
            buttonSelIndex = 2;
            GamepadButtonSelector.AttachedButton = buttons[buttonSelIndex];
        }
    }

    public void Hide()
    {
        // Skipped entirely while a reset lock is running, so the panel stays visible and keeps its
        // obstacle.
        if (unhideableFor <= 0)
        {
            TranslationMode = -1; //go back to main camera
            selfAnim.Position = posInvisible.position;

            //remove object reference
            currentObstacle = null;

            //remove attached button
            if (inputManager.PlayerInputs[SplitscreenPlayerIndex].Device != -1)
                GamepadButtonSelector.AttachedButton = null;
        }
    }

    public void ButtonGridOnOffClick()
    {
        switchGridOnOff(!isGridOn);
    }

    void switchGridOnOff(bool isOn)
    {
        isGridOn = isOn;
    }

    public bool IsGridCurrentlyOn
    {
        get
        {
            // XOR: holding the snap key inverts the toggle. For example, off plus key held gives
            // on, and on plus key held gives off.
            return isGridOn ^ isGridOverrideButtonDown;
        }
    }

    public void ButtonConfirmClick()
    {
        // A refused placement only plays a sound; edit mode stays active.
        if (!currentObstacle.CanPlace())
        {
            AudioManager.Play("Obstacle_Forbidden_Zone");
            return;
        }

        obstaclePlacer.ExitEditMode();
    }

    public void ButtonChangeTranslationModeClick()
    {
        // The setter wraps the result. Without camera mode, with amountOfModes 2, the cycle is
        // 0→1→0. With camera mode it is -1→0→1→-1.
        TranslationMode += 1; //go to next mode
    }

    public int TranslationMode
    {
        get
        {
            // Without camera mode, a negative field is clamped to 0 on read. This changes the
            // field but not the sprite.
            if (!additionalCamMode && translateMode < 0)
                translateMode = 0;
            return translateMode;
        }
        set
        {
            int oldMode = translateMode;

            translateMode = value;

            // Everything below runs only when the value actually changes, so it also needs
            // currentEditableObstacle to be set.
            if (translateMode != oldMode)
            {
                if (!additionalCamMode)
                {
                    // Outside camera mode, camera movement is never blocked. Negative values
                    // become 0 and the rest wrap modulo amountOfModes, so 2 becomes 0.
                    obstacleSelector.BlockBuildingCameraMovement = false;

                    if (translateMode < 0)
                        translateMode = 0;

                    translateMode %= amountOfModes;
                }
                else
                {
                    // In camera mode, stepping past the last mode returns to -1. Camera movement
                    // is blocked in every translation mode and free only in -1.
                    if (translateMode >= amountOfModes)
                    {
                        translateMode = -1;
                    }

                    obstacleSelector.BlockBuildingCameraMovement = translateMode != -1;
                }

                if (translateMode >= 0)
                    spriteRendererRotateMode.sprite = spritesTranslationModes[translateMode];
                else
                    spriteRendererRotateMode.sprite = spriteCameraMode;

                // The edited obstacle receives the normalized value, not the raw assigned one.
                currentEditableObstacle.TranslationMode = translateMode;
            }
        }
    }

    public void ButtonResetObstacleClick()
    {
        if (currentObstacle != null)
        {
            TranslationMode = -1;
            // Locks Hide for 0.3 seconds, so the panel cannot close during that window after the
            // reset.
            unhideableFor = 0.3f;
            currentObstacle.ResetPose(this, creditsManager);
        }
    }

    public void ButtonDeleteObstacleClick()
    {
        if (currentObstacle != null)
        {
            AudioManager.Play("Remove_Obstacle");
            // Edit mode is exited before the obstacle is destroyed.
            obstaclePlacer.ExitEditMode();
            currentObstacle.DestroyObstacle();
        }
    }

    void handleGamepadButtonSelector()
    {
        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossRightDown())
        {
            buttonSelIndex += 1;
        }
        else if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetCrossLeftDown())
        {
            buttonSelIndex -= 1;
        }

        // Clamped to 0..3 with no wrap-around, so buttons needs at least four entries.
        if (buttonSelIndex < 0)
        {
            buttonSelIndex = 0;
        }
        else if (buttonSelIndex >= 4)
        {
            buttonSelIndex = 3;
        }

        GamepadButtonSelector.AttachedButton = buttons[buttonSelIndex];

        if (inputManager.PlayerInputs[SplitscreenPlayerIndex].GetMouseButton0Down())
        {
            inputManager.PlayerInputs[SplitscreenPlayerIndex].ActivateCooldownMouse0();

            // Replays a full down, up and exit sequence on the focused button, as a mouse click
            // would.
            buttons[buttonSelIndex].ClickDown();
            buttons[buttonSelIndex].ClickUp(Vector3.zero);
            buttons[buttonSelIndex].PointerExit();
        }
    }

    public GamepadButtonSelector GamepadButtonSelector { get; set; }

    public int SplitscreenPlayerIndex { get; set; }

    public void setObstacleCost(int cost)
    {
        // Skipped when no text is assigned; a cost of 150 shows as "150CR".
        if (obstacleCostText)
            obstacleCostText.SetText(cost.ToString() + "CR");
    }

    public bool IsConfirmBlinking
    {
        get
        {
            return isConfirmBlinking;
        }
        set
        {
            bool oldIsConfirmBlinking = isConfirmBlinking;

            isConfirmBlinking = value;

            if (oldIsConfirmBlinking != isConfirmBlinking)
            {
                if (isConfirmBlinking)
                {
                    // Any earlier pulser is destroyed first, so only one exists at a time.
                    if (instConfirmButtonPulser != null)
                    {
                        Destroy(instConfirmButtonPulser);
                        instConfirmButtonPulser = null;
                    }

                    // The pulser is parented to this panel and given the confirm button's local
                    // position and rotation at unit scale.
                    instConfirmButtonPulser = Instantiate(prefabObstacleSelButtonPulser, transform);

                    instConfirmButtonPulser.transform.localPosition = confirmButton.localPosition;
                    instConfirmButtonPulser.transform.localRotation = confirmButton.localRotation;
                    instConfirmButtonPulser.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    // The pulser fades out and is destroyed after one second. The reference is
                    // cleared at once, so a new blink can start during the fade.
                    instConfirmButtonPulser.GetComponent<ObstacleSelButtonPulser>().FadeOut();

                    Destroy(instConfirmButtonPulser, 1f);

                    instConfirmButtonPulser = null;
                }
            }
        }
    }
}
