/*
 * Turns the mouse or a gamepad cursor into a ray from the menu camera each frame. It tracks which
 * ElvizoMenuHitable and which ElvizoMenuScrollview the ray is over, and sends them enter and exit
 * calls. Click-down and click-up from the player's input go to the hovered item, and click-up also
 * moves the selection to that item. Cursor visibility is combined from two flags and applied to
 * either the gamepad cursor or the system cursor.
 */
using UnityEngine;

public class ElvizoMenuRaycaster : MonoBehaviour
{
    /// <summary>
    /// When set, this camera's viewport rect is used to map screen coordinates into the part of the
    /// screen the menu uses.
    /// </summary>
    [SerializeField]
    private Camera camWithViewPortRect;

    private Vector2 rectOffset = Vector2.zero;
    private Vector2 rectSize = Vector2.one;
    private Camera overrideCam;

    /// <summary>
    /// The cursor is shown when overrideCursorVisible is true, and otherwise follows cursorVisible.
    /// </summary>
    private bool cursorVisible = true;
    private bool overrideCursorVisible = true;

    private int layerMask;
    private int layerMaskScrollviews;

    /// <summary>
    /// curHit is the item under the ray this frame. curSelected is the last item released on, and
    /// it stays selected until the next click-up.
    /// </summary>
    ElvizoMenuHitable curHit;
    ElvizoMenuHitable curSelected;

    bool isClickDown = false;
    private ElvizoMenuScrollview currentScrollview;
    private ElvizoInputManager inputManager;

    /// <summary>
    /// Indexes inputManager.PlayerInputs. The GamepadCursor setter keeps it in step with the
    /// assigned cursor.
    /// </summary>
    private int playerIndex = 0;
    private GamepadCursor gamepadCursor;

    public Ray Ray
    {
        get;
        protected set;
    } = new Ray(Vector3.zero, Vector3.up);

    void Start()
    {
        inputManager = FindObjectOfType<ElvizoInputManager>();

        // Menu items and scroll views sit on separate layers, so each is found by its own raycast.
        layerMask = LayerMask.GetMask("ElvizoMenu");
        layerMaskScrollviews = LayerMask.GetMask("ElvizoMenuScroll");
        // A camera on this object is used first, and the main camera is used if there is none.
        overrideCam = GetComponent<Camera>();
        if (overrideCam == null)
        {
            overrideCam = Camera.main;
        }

        if (camWithViewPortRect != null)
        {
            rectOffset = new Vector2(camWithViewPortRect.rect.x, camWithViewPortRect.rect.y);
            rectSize = new Vector2(camWithViewPortRect.rect.width, camWithViewPortRect.rect.height);

            // A viewport half as wide as it is tall, as in a side-by-side split, gets a wider
            // field of view.
            if (rectSize.x == 0.5f && rectSize.y == 1f)
            {
                overrideCam.fieldOfView = 97f;
            }
        }
    }

    void Update()
    {
        Vector3 mousePos = Vector3.zero;

        if (GamepadCursor != null)
        {
            // Undoes the viewport rect, e.g. with x offset 0.5, width 0.5 and a 1920-wide screen,
            // x 1440 becomes (1440-960)/0.5 = 960.
            mousePos = new Vector3((GamepadCursor.CursorPosition.x - rectOffset.x * Screen.width) / rectSize.x, (GamepadCursor.CursorPosition.y - rectOffset.y * Screen.height) / rectSize.y, 0f);
        }
        else
        {
            mousePos = new Vector3((Input.mousePosition.x - rectOffset.x * Screen.width) / rectSize.x, (Input.mousePosition.y - rectOffset.y * Screen.height) / rectSize.y, 0f);

            // On narrow viewports the x distance from the screen centre is squeezed by the aspect
            // ratio. With ratio 0.5, x 1920 becomes 960+960*0.5 = 1440. This step is applied to
            // mouse input only.
            if (rectSize.x / rectSize.y < 0.75f)
            {
                Vector3 sub = mousePos - new Vector3(Screen.width * 0.5f, 0f, 0f);
                sub.x *= rectSize.x / rectSize.y;
                mousePos = sub + new Vector3(Screen.width * 0.5f, 0f, 0f);
            }
        }

        Ray ray = overrideCam.ScreenPointToRay(mousePos);
        Ray = ray;

        Debug.DrawRay(ray.origin, ray.direction * 100);

        // A hit object without an ElvizoMenuHitable leaves curHit null, so the next hit is treated
        // as a fresh enter.
        if (Physics.Raycast(ray, out RaycastHit hit, 1000f, layerMask))
        {
            if (curHit == null)
            {
                curHit = hit.transform.GetComponent<ElvizoMenuHitable>();

                if (curHit != null)
                {
                    curHit.PointerEnter();
                }
            }
            else if (curHit != null)
            {
                // Objects are compared by transform instance id, so moving between two colliders
                // of the same item still counts as an exit and an enter.
                if (curHit.transform.GetInstanceID() != hit.transform.GetInstanceID())
                {
                    curHit.PointerExit();

                    curHit = hit.transform.GetComponent<ElvizoMenuHitable>();

                    if (curHit != null)
                    {
                        curHit.PointerEnter();
                    }
                }
            }
        }
        else
        {
            if (curHit != null)
            {
                curHit.PointerExit();
                curHit = null;
            }
        }

        // A click counts when it comes from the player's own input or from the device the gamepad
        // cursor is bound to, when one is set (-1 means none).
        if (inputManager.PlayerInputs[playerIndex].GetMouseButton0Down() || (this.GamepadCursor != null && this.GamepadCursor.OverrideDevice != -1 && inputManager.PlayerInputs[playerIndex].GetMouseButton0Down(this.GamepadCursor.OverrideDevice)))
        {
            if (curHit != null)
            {
                curHit.ClickDown();
            }
        }
        else if (inputManager.PlayerInputs[playerIndex].GetMouseButton0Up() || (this.GamepadCursor != null && this.GamepadCursor.OverrideDevice != -1 && inputManager.PlayerInputs[playerIndex].GetMouseButton0Up(this.GamepadCursor.OverrideDevice)))
        {
            // Any click-up clears the old selection, even when the cursor is over nothing.
            if (curSelected != null)
            {
                curSelected.IsDeselected();
                curSelected = null;
            }

            if (curHit != null)
            {
                // The cooldown is started before ClickUp. hit.point comes from the menu raycast
                // above, which found curHit.
                inputManager.PlayerInputs[playerIndex].ActivateCooldownMouse0();
                curHit.ClickUp(hit.point);

                curSelected = curHit;
                curSelected.IsSelected();
            }
        }

        if (Physics.Raycast(ray, out hit, 1000f, layerMaskScrollviews))
        {
            if (currentScrollview == null)
            {
                currentScrollview = hit.transform.GetComponent<ElvizoMenuScrollview>();
                // The scroll view is told which device and player are over it, with -1 meaning no
                // gamepad device.
                currentScrollview.OverrideDeviceOver = this.GamepadCursor == null ? -1 : this.GamepadCursor.OverrideDevice;
                currentScrollview.OverridePlayerOver = playerIndex;
                currentScrollview.PointerEnter();
            }
            else if (currentScrollview != null)
            {
                if (currentScrollview.transform.GetInstanceID() != hit.transform.GetInstanceID())
                {
                    currentScrollview.PointerExit();

                    currentScrollview = hit.transform.GetComponent<ElvizoMenuScrollview>();
                    currentScrollview.OverrideDeviceOver = this.GamepadCursor == null ? -1 : this.GamepadCursor.OverrideDevice;
                    currentScrollview.OverridePlayerOver = playerIndex;
                    currentScrollview.PointerEnter();
                }
            }
        }
        else
        {
            if (currentScrollview != null)
            {
                currentScrollview.PointerExit();
                currentScrollview = null;
            }
        }
    }

    public bool CursorVisible
    {
        set
        {
            cursorVisible = value;
            refreshCursorVisible();
        }
        get
        {
            return cursorVisible;
        }
    }

    public void GoalEvent(byte PlayerID)
    {
        // The player id is ignored, and the cursor is always shown again.
        CursorVisible = true;
    }


    private void refreshCursorVisible()
    {
        // This works as overrideCursorVisible OR cursorVisible.
        bool visible = overrideCursorVisible;

        if (!overrideCursorVisible)
        {
            visible = cursorVisible;
        }

        if (GamepadCursor != null)
        {
            GamepadCursor.CursorVisible = visible;
        }
        else
        {
            Cursor.visible = visible;
            // A hidden system cursor is also locked, and a visible one is freed.
            Cursor.lockState = visible ? CursorLockMode.None : CursorLockMode.Locked;
        }
    }

    public bool OverrideCursorVisible
    {
        set
        {
            overrideCursorVisible = value;
            refreshCursorVisible();
        }
        get
        {
            return overrideCursorVisible;
        }
    }

    public GamepadCursor GamepadCursor
    {
        get
        {
            return gamepadCursor;
        }
        set
        {
            gamepadCursor = value;
            
            if (gamepadCursor == null)
            {
                playerIndex = 0;
            }
            else
            {
                // Switching cursors also switches which player's input is read for clicks.
                playerIndex = gamepadCursor.ControllerIndex;
            }
        }
    }

    public Camera OverrideCamera
    {
        get
        {
            return overrideCam;
        }
    }
}
