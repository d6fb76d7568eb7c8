/*
 * Swings a wrecking ball back and forth about turnTrans's Z axis and turns the arm about Y by a
 * pseudo-random amount on each swing. LateUpdate splits SyncCounter plus a per-instance offset
 * into swing periods of swingTime, each with a progress from 0 to 1 that drives both curves. It
 * also records the swing curve's rate of change for the collision override. That override scales
 * the impulse by this rate and moves the player out along the impulse.
 */
using UnityEngine;

public class ObstacleWreckingball : ObstacleRot
{
    #region Settings
    [Header("Settings")]
    [SerializeField] private float angleOutside = 1;
    [SerializeField] private AnimationCurve animCurveSwing;
    [SerializeField] private float swingTime = 1;
    [SerializeField] private AnimationCurve animCurveYMovement;
    [SerializeField] private int maxAngleY = 50;
    [SerializeField] private float impulseFactor = 1;
    [SerializeField] private float impulseDistanceOffset = 1;
    #endregion

    #region References
    [Space]
    [Header("References")]
    [SerializeField] private Transform turnTrans;
    [SerializeField] private Transform yawTrans;
    #endregion

    private float subtractorSize;
    private float swingS;
    private float subtractor;
    private int subtractorCounter;
    private int yAngle;
    private int yAngleOffset;
    private float oldSwingAnimVal;
    private float oldSwingS;
    private float curTurnSpeed;
    private int syncOffset;
    #region Methods
    protected void Start()
    {
        base.Start();
        subtractorSize = swingTime;

        // The phase offset comes from InstanceID, so several balls in one scene do not swing in
        // unison.
        syncOffset = Utils.GetRandPositiveMod(InstanceID * 17, 100);
    }
    protected void Update()
    {
        base.Update();


    }

    private void LateUpdate()
    {
        // Back & forth swinging
        swingS = (SyncCounter + syncOffset - subtractor) / subtractorSize;

        int oldSubtractorCounter = subtractorCounter;
        // A negative progress means the counter went backwards, so the period count starts over
        // from zero.
        if (swingS < 0)
        {
            subtractor = 0;
            subtractorCounter = 0;
        }

        // With swingTime 2, a counter plus offset of 5 and a subtractor of 0, swingS goes 2.5,
        // 1.5, 0.5 while the counter reaches 2.
        while (swingS >= 1)
        {
            subtractor += subtractorSize;
            subtractorCounter += 1;
            swingS = (SyncCounter + syncOffset - subtractor) / subtractorSize;
        }

        if (oldSubtractorCounter < subtractorCounter)
        {
            oldSwingS = 0;
            oldSwingAnimVal = 0;
            // The finished period's yaw offset is folded into the base angle. A new offset is then
            // drawn from the period count and the server map and round, and shifted by maxAngleY,
            // so a draw in [0, 2*maxAngleY) maps into [-maxAngleY, maxAngleY).
            yAngle += yAngleOffset;
            yAngleOffset = Utils.GetRandPositiveMod(subtractorCounter * 32 +
            ServerInfo.CurrentMap + ServerInfo.CurrentRound * -9,
            maxAngleY * 2) - maxAngleY;
        }
        else if (oldSubtractorCounter > 0 && subtractorCounter == 0)
        {
            // A reset to period zero also clears the accumulated yaw.
            oldSwingS = 0;
            oldSwingAnimVal = 0;
            yAngle = 0;
            yAngleOffset = Utils.GetRandPositiveMod(subtractorCounter * 32 +
            ServerInfo.CurrentMap + ServerInfo.CurrentRound * -9,
            maxAngleY * 2) - maxAngleY;
        }

        // The speed is the curve's slope since last frame per unit of progress; it is 0 if
        // progress did not advance, which also avoids dividing by zero.
        if ((swingS - oldSwingS) > 0)
        {
            curTurnSpeed = (animCurveSwing.Evaluate(swingS) - oldSwingAnimVal) / (swingS - oldSwingS);
        } else
        {
            curTurnSpeed = 0;
        }

        // Odd periods mirror the swing, so each period swings back the way the last one came.
        bool invert = (subtractorCounter % 2) == 1;

        // A curve value of 0 maps to -angleOutside and 1 maps to +angleOutside; with angleOutside
        // 30 and a value of 0.75, that is 15 degrees.
        turnTrans.localRotation = Quaternion.Euler(0, 0,
        (animCurveSwing.Evaluate(swingS) * (angleOutside * 2) - angleOutside) * (invert ?
        -1 : 1));

        oldSwingAnimVal = animCurveSwing.Evaluate(swingS);
        oldSwingS = swingS;

        // 360 rotation
        yawTrans.localRotation = Quaternion.Euler(0, yAngle + 
        (animCurveYMovement.Evaluate(swingS) * yAngleOffset), 0);
    }

    protected override void CollisionEnterDetector_CollisionEnter(Collision c, Collider selfCollider)
    {
        if (c.transform.tag == "Player")
        {
            Vector3 pos = c.GetContact(0).point;
            Vector3 dir = c.GetContact(0).normal;
            // The ray starts 3 units back and reaches 10 units, a longer reach than the blade
            // obstacles use.
            RaycastHit[] hits = Physics.RaycastAll(pos - c.GetContact(0).normal * 3,
            dir, 10);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.GetInstanceID() == selfCollider.transform.GetInstanceID())
                {
                    Vector3 relativeHitNormal = transform.InverseTransformDirection(hit.normal);
                    Vector2 relativeNormal = new Vector2(relativeHitNormal.x,
                    relativeHitNormal.y);
                    Vector3 relativeHitPoint = transform.InverseTransformPoint(hit.point);
                    Vector2 relativePoint = new Vector2(relativeHitPoint.x,
                    relativeHitPoint.y);

                    float impulsePower = Vector3.Dot((hit.point - transform.position).normalized,
                    hit.normal.normalized);
                    float impulsePower2 = Vector3.Dot(turnTrans.forward.normalized,
                    hit.normal.normalized);

                    if (impulsePower < 0)
                    {
                        impulsePower = -impulsePower;
                    }
                    if (impulsePower2 < 0)
                    {
                        impulsePower2 = -impulsePower2;
                    }
                    impulsePower = 1 - impulsePower;
                    impulsePower2 = 1 - impulsePower2;

                    Debug.Log("Impulse: " + impulsePower.ToString());

                    // curTurnSpeed puts the swing's current speed into the impulse, so a ball near
                    // its turning point barely pushes.
                    Vector3 impulse = transform.TransformDirection(relativeHitNormal.normalized) *
                    impulsePower * impulsePower2 * curTurnSpeed * impulseFactor * relativeHitPoint.magnitude;

                    c.transform.GetComponent<Rigidbody>().AddForce(impulse, ForceMode.Impulse);
                    // Moving the player impulseDistanceOffset along the push separates it from the
                    // ball right away; a zero impulse normalizes to a zero vector and moves
                    // nothing.
                    c.transform.position += impulse.normalized * impulseDistanceOffset;
                    break;
                }
            }
        }
    }
    #endregion
}
