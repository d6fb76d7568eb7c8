/*
 * Changes the player's camera field of view with movement speed. Once PlayerMovement exposes its
 * camera, the speed is smoothed each frame and mapped through the fovFactor curve.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class FoVManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private AnimationCurve curveFactor;
    [SerializeField]
    private AnimationCurve fovFactor;
    [SerializeField]
    private float lerpFactor = 20.0f;

    private Network network;
    private Camera cam;
    private PlayerMovement playerMovement;
    private Volume ppVolume;
    private LensDistortion lensDistortion;
    private float lerpVel;

    private bool cameraIsSet;

    void Start()
    {
        network = FindObjectOfType<Network>();
        playerMovement = GetComponent<PlayerMovement>();
    }

    void Update()
    {
        // The camera is looked up lazily because CameraMovement can still be null at Start. No FoV
        // is written on the frame the camera is found.
        if (!cameraIsSet && playerMovement.CameraMovement != null)
        {
            cam = playerMovement.CameraMovement.GetComponent<Camera>();
            cameraIsSet = true;
        }
        else if (cameraIsSet)
        {
            if (network.State == GameState.GAME || network.State == GameState.PRE_GAME)
            {
                // Only the x component carries the value, so this is a clamped lerp of the
                // smoothed speed toward the current speed.
                lerpVel = Vector2.Lerp(new Vector2(lerpVel, 0.0f), new Vector2(playerMovement.Velocity.magnitude, 0.0f), Time.deltaTime * lerpFactor).x;
            }
            else
            {
                // Outside GAME and PRE_GAME the smoothed speed snaps to zero, so the FoV becomes
                // the curve's value at 0.
                lerpVel = 0.0f;
            }
            cam.fieldOfView = fovFactor.Evaluate(lerpVel);
        }

    }
}
