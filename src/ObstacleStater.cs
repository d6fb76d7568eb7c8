/*
 * Drives an obstacle through a looping sequence of timed actions taken from obstacle.SyncCounter.
 * Start builds the running end time of each action. Each LateUpdate finds the active action,
 * blends toMoveTransform from the previous action's destination toward the current one through
 * that action's curve, and spins toRotateTransforms at a blended speed. During GAME and PRE_GAME,
 * a position-derived offset shifts the timeline, so identical obstacles placed at different spots
 * are out of phase.
 */
using UnityEngine;

public class ObstacleStater : MonoBehaviour
{
    [SerializeField] private Transform toMoveTransform;
    [SerializeField] private Transform[] toRotateTransforms;
    [SerializeField] private ObstacleStateAction[] actions;

    private Obstacle obstacle;
    private Network network;
    private Vector3 oldRotationSpeeds = Vector3.zero;
    private float timeSum = 0;
    private float[] summedTimes;
    private int oldState = 0;
    private Transform oldTrans;

    // Use this for initialization
    void Start()
    {
        network = FindObjectOfType<Network>();
        // Seeded from action 0 so the first interpolation has a start pose; actions must not be
        // empty.
        oldTrans = actions[oldState].destination;
        obstacle = GetComponent<Obstacle>();
        summedTimes = new float[actions.Length];
        for (int i = 0; i < actions.Length; i++)
        {
            // Durations 1, 2 and 1 give summedTimes 1, 3 and 4 and a timeSum of 4.
            timeSum += actions[i].duration;
            summedTimes[i] = timeSum;
        }
    }

    private void LateUpdate()
    {
        // The % 1000 keeps the hash below 1000 in magnitude, so after the division by 100 the
        // timeline shifts by less than 10 time units.
        float addon = ObstacleHammer.getRand(
            (int)(transform.localPosition.x * 15 +
            transform.localPosition.y * 21 + 31 * transform.localPosition.z)) % 1000;
        if (network == null || (network.State != GameState.GAME && network.State != GameState.PRE_GAME))
        {
            addon = 0.0f;
        }
        float time = (obstacle.SyncCounter + addon / 100.0f) % timeSum;

        // Fallback if no end time exceeds time: the last action, fully completed.
        int state = actions.Length - 1;
        float sTime = 1;

        for (int i = 0; i < actions.Length; i++)
        {
            if (time < summedTimes[i])
            {
                float summedTimeOld = i == 0 ? 0 : summedTimes[i - 1];
                state = i;
                // With the sums above, time 2.5 selects action 1 with progress (2.5 - 1) / 2 =
                // 0.75.
                sTime = (time - summedTimeOld) / actions[i].duration;
                break;
            }
        }

        if (state != oldState)
        {
            // On a change of action, the start pose and speeds become the destination of the
            // action just left, so motion carries on from where that action ended.
            oldTrans = actions[oldState].destination;
            oldRotationSpeeds = actions[oldState].destinationRotationSpeeds;
            oldState = state;
        }

        sTime = Mathf.Clamp(sTime, 0, 1);

        if (toMoveTransform != null)
        {
            toMoveTransform.localPosition = Vector3.Lerp(oldTrans.localPosition, 
            actions[state].destination.localPosition, actions[state].curve.Evaluate(sTime));
            toMoveTransform.rotation = Quaternion.Lerp(oldTrans.rotation, actions[state].destination.rotation,
            actions[state].curve.Evaluate(sTime));
        }

        Vector3 rotaSpd = Vector3.Lerp(oldRotationSpeeds, 
        actions[state].destinationRotationSpeeds, actions[state].curve.Evaluate(sTime));

        for (int i = 0; i < toRotateTransforms.Length; i++)
        {
            // Speeds are degrees per second about each transform's own axes, so they add up over
            // frames instead of setting a pose.
            toRotateTransforms[i].Rotate(rotaSpd * Time.deltaTime, Space.Self);
        }
    }
}


/// <summary>
/// One step of the sequence: the curve maps progress from 0 to 1 to a blend factor toward the
/// destination and the rotation speeds.
/// </summary>
[System.Serializable]
public class ObstacleStateAction
{
    public AnimationCurve curve;
    public Transform destination;
    public float duration = 1;
    public Vector3 destinationRotationSpeeds = Vector3.zero;
}
