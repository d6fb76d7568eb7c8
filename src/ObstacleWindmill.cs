/*
 * Turns the windmill blades in step with SyncCounter and, on player contact, pushes the player off
 * the blade. LateUpdate sets the blade angle each frame. The collision override raycasts back into
 * the touched collider to read the real surface normal and point, then builds an impulse from
 * them.
 */
using UnityEngine;

public class ObstacleWindmill : ObstacleRot
{
    #region Settings
    [Header("Settings")]
    [SerializeField] private float turnSpeed = 1;
    [SerializeField] private float impulseFactor = 1;
    #endregion

    #region References
    [Space]
    [Header("References")]
    [SerializeField] private Transform turnTrans;
    #endregion

    #region Methods
    protected void Start()
    {
        base.Start();

    }
    protected void Update()
    {
        base.Update();
    }

    private void LateUpdate()
    {
        // Setting the angle from SyncCounter, rather than adding to it each frame, keeps the
        // blades in the same pose wherever the counter matches; 500 times turnSpeed 1 gives 140
        // degrees.
        turnTrans.localRotation = Quaternion.Euler(0, 0,
        ((SyncCounter * turnSpeed) % 360));
    }

    protected override void CollisionEnterDetector_CollisionEnter(Collision c, Collider selfCollider)
    {
        if (c.transform.tag == "Player")
        {
            Vector3 pos = c.GetContact(0).point;
            Vector3 dir = c.GetContact(0).normal;
            // The cast begins 0.4 units inside along the reversed contact normal and reaches 2
            // units, and only a hit on selfCollider's own transform is used.
            RaycastHit[] hits = Physics.RaycastAll(pos - c.GetContact(0).normal * 0.4f,
            dir, 2);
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

                    // Each factor is 1 minus an absolute dot product, from 0 to 1: the first falls
                    // to 0 when the hit normal points straight away from the pivot, and the second
                    // falls to 0 when the normal lies along the rotation axis, as on the blade's
                    // flat face.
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

                    // The impulse runs along the hit normal and is multiplied by the hit point's
                    // local distance from the pivot, so contact near the tip pushes harder than
                    // contact near the hub.
                    Vector3 impulse = transform.TransformDirection(relativeHitNormal.normalized) *
                    impulsePower * impulsePower2 * turnSpeed * impulseFactor * relativeHitPoint.magnitude;

                    // The impulse is skipped when it points more than 90 degrees from the axis
                    // crossed with the pivot-to-hit offset, which restricts pushes to one side of
                    // the blades.
                    if (Vector3.Angle(Vector3.Cross(turnTrans.forward, hit.point - transform.position),
                    impulse) > 90)
                    {
                        break;
                    }

                    c.transform.GetComponent<Rigidbody>().AddForce(impulse, ForceMode.Impulse);
                    break;
                }
            }
        }
    }
    #endregion
}
