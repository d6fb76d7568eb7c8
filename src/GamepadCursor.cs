/*
 * Moves an on-screen cursor with a gamepad's left stick inside the box spanned by minPos and
 * maxPos, and reports its screen position to an ElvizoMenuRaycaster, which it registers with only
 * while active. The stick axes are read by name with a device number appended, taken either from
 * OverrideDevice or from the input manager's player entry at ControllerIndex. IsActive,
 * CursorVisible and ControllerIndex share one rule: the cursor image shows only when the cursor is
 * both active and visible.
 */
using UnityEngine;

public class GamepadCursor : MonoBehaviour
{
    [Header("References")]
    [Space]
    [SerializeField]
    private Transform cursor;
    [SerializeField]
    private UnityEngine.UI.Image cursorImage;
    [SerializeField]
    private Transform minPos;
    [SerializeField]
    private Transform maxPos;
    [SerializeField]
    private ElvizoMenuRaycaster elvizoRaycaster;
    [SerializeField]
    private Camera camWithViewPortRect;

    [Header("Settings")]
    [SerializeField]
    private float cursorMoveSpeed = 1f;

    /// <summary>
    /// -1 means the device number is read from the input manager's player entry at ControllerIndex
    /// instead.
    /// </summary>
    public int OverrideDevice { get; set; } = -1;

    private ElvizoInputManager inputManager;

    /// <summary>
    /// The camera's viewport rect in normalized units; it stays as the whole screen when no camera
    /// is set.
    /// </summary>
    private Vector2 rectOffset = Vector2.zero;
    private Vector2 rectSize = Vector2.one;

    // Start is called before the first frame update
    void Start()
    {
        inputManager = FindObjectOfType<ElvizoInputManager>();
        elvizoRaycaster.GamepadCursor = this;

        if(camWithViewPortRect != null)
        {
            rectOffset = new Vector2(camWithViewPortRect.rect.x, camWithViewPortRect.rect.y);
            rectSize = new Vector2(camWithViewPortRect.rect.width, camWithViewPortRect.rect.height);
        }

        // Going through the setter makes the serialized value also set the raycaster registration
        // and the image.
        IsActive = isActive;
    }

    // Update is called once per frame
    void Update()
    {
        if(isActive && cursorVisible)
        {
            Vector2 input;
            if (OverrideDevice == -1)
                input = new Vector2(Input.GetAxis("Gamepad_StickL_X" + inputManager.PlayerInputs[ControllerIndex].Device.ToString()), Input.GetAxis("Gamepad_StickL_Y" + inputManager.PlayerInputs[ControllerIndex].Device.ToString()));
            else
                input = new Vector2(Input.GetAxis("Gamepad_StickL_X" + OverrideDevice.ToString()), Input.GetAxis("Gamepad_StickL_Y" + OverrideDevice.ToString()));

            // Each axis is clamped afterwards, so the cursor slides along the box edge instead of
            // stopping.
            this.cursor.position += new Vector3(input.x, input.y, 0f) * cursorMoveSpeed * Time.deltaTime;

            if (this.cursor.position.x < minPos.position.x)
                this.cursor.position = new Vector3(minPos.position.x, this.cursor.position.y, this.cursor.position.z);
            if (this.cursor.position.y < minPos.position.y)
                this.cursor.position = new Vector3(this.cursor.position.x, minPos.position.y, this.cursor.position.z);
            if (this.cursor.position.x > maxPos.position.x)
                this.cursor.position = new Vector3(maxPos.position.x, this.cursor.position.y, this.cursor.position.z);
            if (this.cursor.position.y > maxPos.position.y)
                this.cursor.position = new Vector3(this.cursor.position.x, maxPos.position.y, this.cursor.position.z);
        }
    }

    public Vector3 CursorPosition
    {
        get
        {
            if(cursorVisible)
            {
                // localPosition is treated as centred on the screen, so adding half the screen
                // gives pixels from the bottom-left, which the camera rect then rescales; for
                // example, with a 1920-pixel width, local x 0 and rect x 0.5, width 0.5: 960×0.5 +
                // 0.5×1920 = 1440.
                Vector3 relativeCursorCoords = cursor.localPosition + new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                return new Vector3(relativeCursorCoords.x * rectSize.x + rectOffset.x * Screen.width, relativeCursorCoords.y * rectSize.y + rectOffset.y * Screen.height, 0f);
            }
            else
            {
                // A hidden cursor reports a point well off screen.
                return new Vector3(-1000, -1000, 0f);
            }
        }
    }

    [SerializeField]
    private bool isActive = false;
    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;

            if(!isActive)
            {
                elvizoRaycaster.GamepadCursor = null;
            }
            else
            {
                elvizoRaycaster.GamepadCursor = this;
            }

            cursorImage.enabled = isActive && cursorVisible;
        }
    }

    private bool cursorVisible = true;
    public bool CursorVisible
    {
        get
        {
            return cursorVisible;
        }
        set
        {
            cursorVisible = value;
            cursorImage.enabled = isActive && cursorVisible;
        }
    }

    private int controllerIndex = 0;

    public int ControllerIndex
    {
        get
        {
            return controllerIndex;
        }
        set
        {
            controllerIndex = value;
            elvizoRaycaster.GamepadCursor = this;

            // This setter can run before Start, so the manager is looked up on demand.
            if (inputManager == null)
            {
                inputManager = FindObjectOfType<ElvizoInputManager>();
            }

            // Device -1 marks a player without a gamepad, which turns the cursor off.
            if (inputManager.PlayerInputs[ControllerIndex].Device == -1)
            {
                IsActive = false;
            }
            else
            {
                IsActive = true;
            }
        }
    }
}
