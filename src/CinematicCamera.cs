/*
 * Drives a free-flying camera rig. Each late frame it eases toward a spline follower that moves
 * along one closed spline, lets number keys set the follower's speed, and turns from smoothed
 * mouse input. The yaw goes to this Transform and the pitch to a child.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour
{
    [SerializeField]
    private ElvizoSplineFollower splineFollower;
    [SerializeField]
    private ElvizoClosedSpline spline;
    [SerializeField]
    private float splineLerpSpeed = 0.1f;
    [SerializeField]
    private float splineSpeed;
    [SerializeField]
    private float mouseAcc = 1f;
    [SerializeField]
    private float mouseRotateVelocity = 1f;

    [SerializeField]
    private Transform childTransform;

    private float speedChanger = 0.01f;
    private Vector2 mouseVelocity = Vector2.zero;

    void Start()
    {
        splineFollower.ElvizoClosedSplines = new ElvizoClosedSpline[] { spline };
    }

    void LateUpdate()
    {
        // Uses a fixed per-frame factor, so at 0.1 each frame closes a tenth of the remaining gap
        // to the follower.
        transform.position = Vector3.Lerp(transform.position, splineFollower.transform.position, splineLerpSpeed);
        // Speed is pushed before the key check, so a key press reaches the follower on the next
        // frame.
        splineFollower.Speed = splineSpeed;

        // Key N sets the speed to (N-1) times 0.01, so 5 gives 0.04 and 1 stops. Only the first
        // matching key in this chain counts in a frame.
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            splineSpeed = speedChanger * 4;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            splineSpeed = speedChanger * 5;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            splineSpeed = speedChanger * 6;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            splineSpeed = speedChanger * 7;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            splineSpeed = speedChanger * 8;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            splineSpeed = speedChanger * 3;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            splineSpeed = speedChanger * 2;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            splineSpeed = speedChanger * 1;
        }
        else if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            splineSpeed = speedChanger * 0;
        }


        Vector2 mouseMovement = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
        mouseMovement.y = -mouseMovement.y;

        // Velocity eases toward the scaled mouse delta by deltaTime times mouseAcc each frame, so
        // input starts and stops gradually.
        mouseVelocity = Vector2.Lerp(mouseVelocity, mouseMovement * mouseRotateVelocity, Time.deltaTime * mouseAcc);
        // Pitching the child while yawing this Transform keeps the yaw axis upright, so combined
        // turns add no roll. The Y negation above makes moving the mouse up tilt the view up.
        childTransform.Rotate(mouseVelocity.y * Time.deltaTime, 0, 0, Space.Self);
        transform.Rotate(0, mouseVelocity.x * Time.deltaTime, 0, Space.Self);
    }
}
