/*
 * Spins turnTrans about its local Z axis in step with the shared SyncCounter and knocks players
 * away when they touch it. LateUpdate sets the angle each frame. The collision override re-finds
 * the touched surface with a raycast and scales the push by where and how squarely the surface was
 * hit.
 */
using UnityEngine;

public class ObstacleSponner : ObstacleRot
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
        // The angle is a direct function of SyncCounter, so every copy with the same counter shows
        // the same pose; for example, counter 100 and turnSpeed 4 give 400 % 360 = 40 degrees.
        turnTrans.localRotation = Quaternion.Euler(0, 0,
        ((SyncCounter * turnSpeed) % 360));
    }

    protected override void CollisionEnterDetector_CollisionEnter(Collision c, Collider selfCollider)
    {
        if (c.transform.tag == "Player")
        {
            Vector3 pos = c.GetContact(0).point;
            Vector3 dir = c.GetContact(0).normal;
            // The ray starts 0.4 units behind the contact point and runs 2 units along the contact
            // normal, so it crosses the surface that was touched and yields its exact hit point
            // and normal.
            RaycastHit[] hits = Physics.RaycastAll(pos - c.GetContact(0).normal * 0.4f,
            dir, 2);
            foreach (RaycastHit hit in hits)
            {
                if (hit.transform.GetInstanceID() == selfCollider.transform.GetInstanceID())
                {
                    Vector3 relativeHitNormal = transform.InverseTransformDirection(hit.normal);
                    Vector3 relativeHitPoint = transform.InverseTransformPoint(hit.point);

                    // The two factors below become 1 minus an absolute dot product: the first is
                    // largest when the normal is perpendicular to the line from the pivot, and the
                    // second is largest when the normal lies in the spin plane, because forward is
                    // the spin axis.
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

                    // The push follows the hit normal and grows with distance from the pivot; a
                    // normal at right angles to both the radius and the axis, 2 units out, with
                    // turnSpeed and impulseFactor of 1, gives a magnitude of 2.
                    Vector3 impulse = transform.TransformDirection(relativeHitNormal.normalized) *
                    impulsePower * impulsePower2 * turnSpeed * impulseFactor * relativeHitPoint.magnitude;

                    // No push is applied when the impulse points more than 90 degrees away from
                    // the axis crossed with the pivot-to-hit offset, so only one side of the blade
                    // pushes.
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
