/*
 * Free-flying camera: each frame it moves from axis and key input, turns by mouse look with the
 * cursor locked, and changes field of view from the zoom keys.
 */
using UnityEngine;

public class FilmCameraMover : MonoBehaviour
{
    private Camera camera;
    public float movementSpeed;
    private float Acc;
    public float zoomSpeed;
    public float zoomSpeedUP;
    public float zoomSpeedREG;
    public float movementAcc = 0.01f;
    public KeyCode zoom = KeyCode.Z;
    public KeyCode outZoom = KeyCode.T;
    private bool zoomUP;
    private float y;
    public float mouseSens = 1.0f;
    private float rotX, rotY;
    public GameObject cameraOBJ;

    // Use this for initialization
    void Start()
    {
        y = 0;
        Cursor.lockState = CursorLockMode.Locked;
        rotX = 0;
        camera = GetComponent<Camera>();

    }

    void Update()
    {
        CameraMove();
        CameraLookAt();
        CameraZoom();
    }

    void CameraMove()
    {

        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");


        // Holding Space rises and LeftShift sinks, with speed building each frame: with
        // movementAcc 0.01, after ten frames of Space y is 0.6. Space wins if both are held.
        if (Input.GetKey(KeyCode.Space))
        {
            y = 0.5f + Acc;
            Acc += movementAcc;
        }
        else if (Input.GetKey(KeyCode.LeftShift))
        {
            y = -0.5f + Acc;
            Acc -= movementAcc;
        }
        else
        {
            // Releasing both keys resets the build-up, so the next climb starts again at 0.5.
            y = 0;
            Acc = 0;
        }

        // Adding to localPosition moves along the parent's axes, so movement does not follow where
        // the camera faces.
        Vector3 newPos = new Vector3(h, y, v) * Time.deltaTime * movementSpeed;
        transform.localPosition += newPos;
    }

    void CameraLookAt()
    {
        float X = Input.GetAxis("Mouse X") * mouseSens * Time.deltaTime;
        float Y = Input.GetAxis("Mouse Y") * mouseSens * Time.deltaTime;
        rotX = rotX - Y;
        rotY = rotY + X;
        // Only pitch is clamped to ±90 so the view cannot flip over; yaw grows without bound.
        // Mouse Y is subtracted so moving the mouse up tilts the view up.
        rotX = Mathf.Clamp(rotX, -90, 90);
        
        transform.localRotation = Quaternion.Euler(rotX, rotY, 0);
    }

    void CameraZoom()
    {
        // LeftControl toggles between the fast and regular zoom speed; until the first press, the
        // inspector value of zoomSpeed is used.
        if (Input.GetKeyDown(KeyCode.LeftControl) && !zoomUP)
        {
            zoomUP = true;
            zoomSpeed = zoomSpeedUP;
        }
        else if (Input.GetKeyDown(KeyCode.LeftControl) && zoomUP)
        {
            zoomUP = false;
            zoomSpeed = zoomSpeedREG;
        }

        if (Input.GetKey(zoom))
        {
            // Narrowing the field of view zooms in; the zoom key wins when both keys are held.
            camera.fieldOfView -= zoomSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(outZoom))
        {
            camera.fieldOfView += zoomSpeed * Time.deltaTime;
        }
    }
}
