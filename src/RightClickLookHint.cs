/*
 * Shows a hint during the building phase on rounds after the first, once the building camera has
 * moved at least distanceThresh from its starting position. The hint stops once the camera has
 * been rotated angleThresh degrees or more. Entering BUILDING snapshots the camera pose and
 * re-arms the check; any other state hides the hint.
 */
using UnityEngine;

public class RightClickLookHint : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float distanceThresh = 4f;

    [SerializeField]
    private float angleThresh = 10f;

    [Space]
    [Header("References")]
    [SerializeField]
    private Transform buildingCamera;

    [SerializeField]
    private ElvizoAnim textAnim;

    private Vector3 camPos = Vector3.zero;
    private Quaternion camRot = Quaternion.identity;

    private Network network;

    /// <summary>
    /// Set once the camera turns far enough, and it stops further checks until the next BUILDING
    /// state clears it.
    /// </summary>
    private bool usedRightClick = false;

    private bool isHintShown = false;

    void Start()
    {
        network = FindObjectOfType<Network>();

        network.GameStateChange += Network_GameStateChange;
        textAnim.Alpha = 0;
        textAnim.Visible = false;
    }

    private void Network_GameStateChange(GameState newState, GameState oldState)
    {
        if (newState == GameState.BUILDING)
        {
            camPos = buildingCamera.transform.position;
            camRot = buildingCamera.transform.rotation;

            usedRightClick = false;
        }
        else
        {
            showHint(false);
        }
    }

    private void Update()
    {
        if (!usedRightClick && network.State == GameState.BUILDING)
        {
            // Rotation is checked before distance, so a turn hides the hint even when the camera
            // has also moved far.
            if (Quaternion.Angle(buildingCamera.transform.rotation, camRot) >= angleThresh)
            {
                usedRightClick = true;

                showHint(false);
            }
            else if (Vector3.Distance(buildingCamera.transform.position, camPos) >= distanceThresh && ServerInfo.CurrentRound > 1)
            {
                showHint(true);
            }
        }
    }

    private void showHint(bool shown)
    {
        // Only actual changes reach textAnim, so Visible is not reassigned every frame.
        if (shown != isHintShown)
        {
            isHintShown = shown;

            textAnim.Visible = shown;
        }
    }
}
