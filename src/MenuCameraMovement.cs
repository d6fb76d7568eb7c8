/*
 * Moves a menu camera between indexed waypoint pairs, each a position and a look-at point, and
 * layers a random drift on top. MoveTo starts a curve-eased transition of the base targets, or
 * queues the index if a transition is running. Each frame the static wiggle targets sit on the
 * base points plus a random offset. The wiggle transforms smooth-damp toward them, and the camera
 * sits at one wiggle transform and aims at the other. During travel an acceleration factor speeds
 * up the damping, then decays back to 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuCameraMovement : MonoBehaviour
{
    [Header("Positions")]
    [SerializeField]
    private Transform[] cameraPositions;
    [SerializeField]
    private Transform[] cameraLookatPositions;

    [Space, Header("References")]
    [SerializeField]
    private Transform lookatTransform;
    [SerializeField]
    private Transform movetoTransform;
    [SerializeField]
    private Transform lookatTransformWiggle;
    [SerializeField]
    private Transform movetoTransformWiggle;
    [SerializeField]
    private Transform lookatTransformWiggleStatic;
    [SerializeField]
    private Transform movetoTransformWiggleStatic;
    [SerializeField]
    private PreviewPlayerMover previewPlayerMover;

    [Space, Header("Settings")]
    [SerializeField]
    private AnimationCurve curveMovement;
    [SerializeField]
    private float movementTime = 1.0f;
    [Space, Header("Wiggle Settings")]
    [SerializeField]
    private float transitionSpeedup = 25.0f;
    [SerializeField]
    private float damperTime = 0.9f;
    [SerializeField]
    private float maxSpeed = 0.9f;
    [SerializeField]
    private float reachedThresh = 1.0f;
    [SerializeField]
    private Vector3 wobbleRange = Vector3.zero;
    [SerializeField]
    private Vector3 wobbleRangeLook = Vector3.zero;
    [SerializeField]
    private float speedCooldownTime = 1f;
    [SerializeField]
    private float speedCooldownTimeLookat = 1f;

    /// <summary>
    /// Indexes both cameraPositions and cameraLookatPositions. MoveTo bounds-checks only the
    /// former, so the look-at array needs at least as many entries.
    /// </summary>
    private int curIndex = 0;
    private int destIndex = 0;

    private bool isMoving = false;
    private float moveS = 0.0f;

    private Vector3 oldMoveDelta = Vector3.zero;
    private Vector3 oldMoveDelta2 = Vector3.zero;

    private bool wiggleSpeedup = false;
    private bool wiggleSpeedupLookat = false;

    private float accelerationFactor = 1f;
    private float accelerationFactorLookat = 1f;

    [SerializeField]
    private float decelareteAtS = 1f;
    /// <summary>
    /// A negative value means decelareteAtS is used. It is reset to -1 at the end of each move.
    /// </summary>
    private float overrideDecelerate = -1f;

    private List<int> scheduledMovements = new List<int>();

    void Start()
    {
        // Only the base targets start at waypoint 0 here. The wiggle transforms keep their scene
        // positions.
        movetoTransform.position = cameraPositions[0].position;
        lookatTransform.position = cameraLookatPositions[0].position;

        transform.position = movetoTransform.position;
        transform.LookAt(lookatTransform);
    }

    void Update()
    {
        if (wiggleSpeedup)
        {
            accelerationFactor = transitionSpeedup;
        }
        else if (accelerationFactor > 1.0f)
        {

            // After the speedup is released, the factor falls linearly to 1 over speedCooldownTime
            // seconds. With transitionSpeedup 25 and 1 s, it loses 25 per second and hits the
            // floor of 1 after 0.96 s.
            accelerationFactor -= Time.deltaTime * transitionSpeedup / speedCooldownTime;
            accelerationFactor = accelerationFactor < 1f ? 1f : accelerationFactor;
        }

        if (wiggleSpeedupLookat)
        {
            accelerationFactorLookat = transitionSpeedup;
        }
        else if (accelerationFactorLookat > 1.0f)
        {
            accelerationFactorLookat -= Time.deltaTime * transitionSpeedup / speedCooldownTimeLookat;
            accelerationFactorLookat = accelerationFactorLookat < 1f ? 1f : accelerationFactorLookat;
        }

        wiggle(accelerationFactor, accelerationFactorLookat);

        if (isMoving)
        {
            // These flags are set again on every moving frame because wiggle clears them whenever
            // a target is reached.
            wiggleSpeedup = true;
            wiggleSpeedupLookat = true;
            moveS += Time.deltaTime / movementTime;
            moveS = Mathf.Clamp(moveS, 0.0f, 1.0f);

            movetoTransform.position = Vector3.Lerp(cameraPositions[curIndex].position, cameraPositions[destIndex].position, curveMovement.Evaluate(moveS));
            lookatTransform.position = Vector3.Lerp(cameraLookatPositions[curIndex].position, cameraLookatPositions[destIndex].position, curveMovement.Evaluate(moveS));

            // While moving, the static targets follow the base path with no wobble offset.
            movetoTransformWiggleStatic.position = movetoTransform.position;
            lookatTransformWiggleStatic.position = lookatTransform.position;

            // With the default decelareteAtS of 1, the boost lasts until arrival. An override such
            // as 0.7 releases it at 70% progress, so the damping eases off early.
            if (moveS >= (overrideDecelerate >= 0f ? overrideDecelerate : decelareteAtS))
            {
                wiggleSpeedup = false;
                wiggleSpeedupLookat = false;
            }

            if (moveS >= 1.0f)
            {
                overrideDecelerate = -1f;
                curIndex = destIndex;
                isMoving = false;
                moveS = 0.0f;
                if (scheduledMovements.Count > 0)
                {
                    // Only the most recently queued index is used, and earlier ones are dropped.
                    // isMoving is already false here, so MoveTo starts the move at once unless the
                    // index equals the waypoint just reached.
                    int index = scheduledMovements[scheduledMovements.Count - 1];
                    scheduledMovements.Clear();
                    scheduledMovements = new List<int>();
                    MoveTo(index);
                }
            }
        }

        transform.position = movetoTransformWiggle.position;
        transform.LookAt(lookatTransformWiggle);
    }

    private void wiggle(float accelerationFactor, float accelerationFactorLookat)
    {
        // Higher factors shorten smoothTime and raise the speed cap. With damperTime 0.9 and
        // maxSpeed 0.9, a factor of 25 gives 0.036 s and 22.5, versus 0.9 s and 0.9 at a factor of
        // 1.
        movetoTransformWiggle.position = Vector3.SmoothDamp(movetoTransformWiggle.position, movetoTransformWiggleStatic.position, ref oldMoveDelta, damperTime * 1f / accelerationFactor, maxSpeed * accelerationFactor);
        lookatTransformWiggle.position = Vector3.SmoothDamp(lookatTransformWiggle.position, lookatTransformWiggleStatic.position, ref oldMoveDelta2, damperTime * 1f / accelerationFactorLookat, maxSpeed * accelerationFactorLookat);

        if (Vector3.Distance(movetoTransformWiggle.position, movetoTransformWiggleStatic.position) < reachedThresh)
        {
            // Once close enough, a new target is picked up to ±wobbleRange per axis around the
            // base point and the boost ends. A zero range just re-targets the base point.
            Vector3 wobbleDelta = new Vector3(Random.Range(-wobbleRange.x, wobbleRange.x), Random.Range(-wobbleRange.y, wobbleRange.y), Random.Range(-wobbleRange.z, wobbleRange.z));
            movetoTransformWiggleStatic.position = movetoTransform.position + wobbleDelta;
            wiggleSpeedup = false;
        }
        if (Vector3.Distance(lookatTransformWiggle.position, lookatTransformWiggleStatic.position) < reachedThresh)
        {
            Vector3 wobbleDelta = new Vector3(Random.Range(-wobbleRangeLook.x, wobbleRangeLook.x), Random.Range(-wobbleRangeLook.y, wobbleRangeLook.y), Random.Range(-wobbleRangeLook.z, wobbleRangeLook.z));
            lookatTransformWiggleStatic.position = lookatTransform.position + wobbleDelta;
            wiggleSpeedupLookat = false;
        }
    }

    public void MoveTo(int index, float slowDownOverride)
    {
        // If a move is already running, the index is queued but this override applies to the
        // running move. It is reset to -1 before the queued move starts.
        overrideDecelerate = slowDownOverride;
        MoveTo(index);
    }

    public void MoveTo(int index)
    {
        // Out-of-range indexes are ignored. An index equal to curIndex starts no move.
        if (index >= 0 && index < cameraPositions.Length)
        {
            if (!isMoving)
            {

                destIndex = index;

                if (destIndex != curIndex)
                {
                    moveS = 0.0f;
                    isMoving = true;
                    wiggleSpeedup = true;
                    wiggleSpeedupLookat = true;

                    previewPlayerMover.MoveCube(index == 1);
                }
            }
            else
            {
                scheduledMovements.Add(index);
            }
        }
    }

    public void ButtonExitGameClick()
    {
        Application.Quit();
    }
}
