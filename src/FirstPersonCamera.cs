using UnityEngine;

/// <summary>
/// Plain class driven by its owner: Update must be called once per frame and Exit when leaving, or
/// the cursor can stay locked.
/// </summary>
public class FirstPersonCamera
{
    // Reference to input builder and it's transformation
    private ElvizoInputMapping input;
    private Transform tf;

    // movement speed in units per second
    public float RotateSpeed { get; set; } = 60f;
    public float MoveSpeed { get; set; } = 10f;
    public float MoveSpeedFast { get; set; } = 20f;

    // determines if rightclick should toggle or not
    public bool RightMouseToggle { get; set; }

    // rotation helper vars
    private AnimationCurve scriptCurve;
    private Transform camChild;
    private float additionalMovementSpeed;
    
    // mouse movement helper vars
    private bool mouseMovementActive;
    private bool mouseClickDown;

    // scripted movement helper vars
    private Vector3 moveScriptStart = Vector3.zero;
    private Vector3 moveScriptEnd = Vector3.zero;
    /// <summary>
    /// At 1 the scripted flight is idle; FlyTo resets it to 0 to start a new flight.
    /// </summary>
    private float moveScripS = 1f;

    /*
     * Describes a first person controller that
     * is capable of dynamic movement (forward, back, left, right)
     * model rotation (yaw) and camera rotation (pitch)
     * using <see cref="UnityEngine.Time.deltaTime"/> for dynamic movement computation
     */
    public FirstPersonCamera(Transform childTF, ElvizoInputMapping inputMapping, Transform transform,
        AnimationCurve moveScriptCurve)
    {
        // saving construction params
        camChild = childTF;
        input = inputMapping;
        tf = transform;
        scriptCurve = moveScriptCurve;
    }

    public void Update()
    {
        // rotating the camera and the model
        makeRotations();

        // moving the model and the camera
        makeMovements();

        // scripted movements
        makeScriptMovements();
    }

    public void Exit()
    {
        // only relevant for toggle rotation mode
        if (mouseMovementActive)
        {
            mouseMovementActive = false;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public void FlyTo(Vector3 worldPosition)
    {
        // A y at or below -2500 means keep the current height, so the flight stays level.
        if (worldPosition.y <= -2500f)
        {
            worldPosition.y = tf.position.y;
        }
        moveScripS = 0f;
        moveScriptStart = tf.position;
        moveScriptEnd = worldPosition;
    }

    // scripted movements
    private void makeScriptMovements()
    {
        if (moveScripS < 1f)
        {
            const float speed = 1.4f;

            // moving s-value to calc lerp value between
            float oldS = moveScripS;
            // At speed 1.4 a flight spans about 0.71 seconds whatever the distance, e.g. 10 units
            // or 100 units take the same time.
            moveScripS += Time.deltaTime * speed;
            moveScripS = Mathf.Clamp(moveScripS, 0f, 1f);

            // translating model and camera
            var nextPosition = Vector3.Lerp(moveScriptStart, moveScriptEnd, scriptCurve.Evaluate(moveScripS)) -
                               Vector3.Lerp(moveScriptStart, moveScriptEnd, scriptCurve.Evaluate(oldS));
            tf.position += nextPosition;
        }
    }

    // moves the model
    private void makeMovements()
    {
        // building the direction for translation
        Vector3 newPos = Vector3.zero;

        // updating directions
        newPos.z += input.GetInputYBuild();
        newPos.x += input.GetInputXBuild();
        newPos.y += input.GetInputBuildUpDown();

        // changing speed helper var
        if (input.GetFlyFast())
        {
            // Boost ramps by 30 units per second, so with defaults 10 and 20 it reaches full fast
            // speed in about a third of a second.
            additionalMovementSpeed += Time.deltaTime * 10f * 3f;
        }
        else
        {
            additionalMovementSpeed -= Time.deltaTime * 10f * 3f;
        }
        // making sure speed doesnt get higher than expected
        additionalMovementSpeed = Mathf.Clamp(additionalMovementSpeed, 0f, MoveSpeedFast - MoveSpeed);

        // saving the y vec
        float tmpY = newPos.y;

        /*
         * forcing normalized direction vec
         * changes build-able model slack
         * because it gets rotated,
         * but y remains the same effectively
         */
        newPos.y = 0f;
        // Normalizing only x and z keeps diagonal moves as fast as straight ones, e.g. (1,0,1)
        // becomes about (0.71,0,0.71), while vertical input keeps its own scale.
        newPos.Normalize();
        newPos.y = tmpY;

        // translating model
        tf.position += tf.rotation * (newPos * Time.deltaTime * (MoveSpeed + additionalMovementSpeed));

    }

    // rotates the camera
    private void makeRotations()
    {
        // delegating rotating to function
        if (RightMouseToggle)
        {
            makeRotToggleMode();
        }
        else
        {
            makeRotHoldMode();
        }
    }

    // toggled rotation (activated on mouse right, deactivated on esc or mouseright)
    private void makeRotToggleMode()
    {

        // checking for clicks, only update mouseClickDown on up
        if (Input.GetMouseButton(1))
        {
            // The toggle flips on release, not while held, so one click flips it once instead of
            // every frame.
            mouseClickDown = true;
        }
        else if (mouseClickDown)
        {
            mouseClickDown = false;
            mouseMovementActive = !mouseMovementActive;

            // visibility controls for start/end of toggle
            Cursor.visible = !mouseMovementActive;
            Cursor.lockState = mouseMovementActive ? CursorLockMode.Locked : CursorLockMode.None;
        }

        // toggle movement
        if (mouseMovementActive || input.Device != -1)
        {
            // current mouse movement
            float curX = Input.GetAxis("Mouse X");
            float curY = Input.GetAxis("Mouse Y");
            if (input.Device != -1)
            {
                // Stick axes are negated to match the mouse axis direction.
                curX = -input.GetInputXBuildLook();
                curY = -input.GetInputYBuildLook();
            }

            // yaw
            tf.Rotate(0, curX * Time.deltaTime * RotateSpeed, 0, Space.Self);

            // pitch
            camChild.Rotate(-1 * curY * Time.deltaTime * RotateSpeed, 0, 0, Space.Self);
        }
    }

    // default hold mode
    private void makeRotHoldMode()
    {
        // mouse threshold visible if unpressed, else it gets invisible
        if (Input.GetMouseButton(1))
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        // With no device (-1) rotation needs the right mouse button held; any device rotates
        // always.
        if ((Input.GetMouseButton(1) && input.Device == -1) || input.Device != -1)
        {
            // current mouse movement
            float curX = Input.GetAxis("Mouse X");
            float curY = Input.GetAxis("Mouse Y");
            if (input.Device != -1)
            {
                curX = -input.GetInputXBuildLook();
                curY = -input.GetInputYBuildLook();
            }

            // yaw
            tf.Rotate(0, curX * Time.deltaTime * RotateSpeed, 0, Space.Self);

            // pitch
            camChild.Rotate(-1 * curY * Time.deltaTime * RotateSpeed, 0, 0, Space.Self);
        }
    }
}
