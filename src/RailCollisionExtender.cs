/*
 * Temporarily enlarges a BoxCollider when the grounded player touches it (a solid collider not
 * tagged OtherPlayer). First a travel direction is chosen from the player's velocity. A ray is
 * cast toward the ground from a point ahead of the player, and the ground it hits must match the
 * ground below the player in slope. Each enlargement is recorded in five parallel lists, together
 * with a plane across the travel direction and the side of it the player started on. Update
 * restores the recorded size when the entry's three-second timer expires or the player crosses the
 * plane, handling at most one entry per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailCollisionExtender : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField]
    private float frontRaycastOffset = 0.35f;

    [SerializeField]
    private float frontRaycastDistance = 0.5f;

    [SerializeField]
    private float normalAngleMaxDiff = 3f;

    [Space]
    [Header("References")]
    [SerializeField]
    private PlayerGroundDetector groundDetector;

    /// <summary>
    /// The five lists are parallel: index i in each describes the same enlargement, so entries must
    /// be added and removed together, as resetBoxCollSize does.
    /// </summary>
    private List<Plane> planes = new List<Plane>();
    private List<BoxCollider> boxColls = new List<BoxCollider>();
    private List<Vector3> boxCollsOldSizes = new List<Vector3>();
    private List<float> planesTimeReset = new List<float>();
    private List<bool> beginPlaneSides = new List<bool>();

    private PlayerMovement playerMovement;

    private void Start()
    {
        playerMovement = GetComponentInParent<PlayerMovement>();
    }

    private void Update()
    {
        // Returning after a reset limits restores to one per frame, and it also avoids continuing
        // the loop over indices that RemoveAt has just shifted.
        for (int i = 0; i < planes.Count; i++)
        {
            planesTimeReset[i] -= Time.deltaTime;
            if (planesTimeReset[i] <= 0)
            {
                resetBoxCollSize(i);
                return;
            }

            // A change of side against the one recorded at creation means the player has passed
            // the probe point along the travel direction.
            if (planes[i].GetSide(transform.position) != beginPlaneSides[i])
            {
                resetBoxCollSize(i);
                return;
            }
        }
    }

    private void resetBoxCollSize(int index)
    {
        // If the collider has been destroyed, Unity's null check skips the restore, but the entry
        // is still removed from every list.
        if (boxColls[index] != null)
        {
            boxColls[index].size = boxCollsOldSizes[index];
        }

        planes.RemoveAt(index);
        boxColls.RemoveAt(index);
        boxCollsOldSizes.RemoveAt(index);
        planesTimeReset.RemoveAt(index);
        beginPlaneSides.RemoveAt(index);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (groundDetector.IsGrounded && other.tag != "OtherPlayer" && !other.isTrigger)
        {
            //get front vector 
            Vector3 frontVec = Vector3.zero;

            // An angle to straight down of up to 45° picks down, and over 135° picks up. Otherwise
            // the velocity is treated as horizontal and snapped to one of eight compass directions
            // in 45° buckets.
            float degreeToFloor = Vector3.Angle(Vector3.down, playerMovement.Velocity);

            if (degreeToFloor <= 45)
            {
                frontVec = Vector3.down;
            }
            else if (degreeToFloor > 135)
            {
                frontVec = Vector3.up;
            }
            else
            {
                float degreeToForward = Vector3.Angle(Vector3.forward, playerMovement.Velocity);
                // Vector3.Angle only returns 0 to 180, so headings whose X component is not
                // positive are mirrored into 180 to 360. For example, velocity (-1, 0, 1) is 45°
                // from forward and 135° from right, so the heading becomes 315, which falls in the
                // last bucket, (-1, 0, 1) normalized.
                if (Vector3.Angle(Vector3.right, playerMovement.Velocity) >= 90)
                {
                    degreeToForward = 360 - degreeToForward;
                }

                if (degreeToForward <= 22.5f || degreeToForward > 337.5f)
                {
                    frontVec = Vector3.forward;
                }
                else if (degreeToForward > 22.5f && degreeToForward <= 67.5f)
                {
                    frontVec = new Vector3(1, 0, 1).normalized;
                }
                else if (degreeToForward > 67.5f && degreeToForward <= 112.5f)
                {
                    frontVec = Vector3.right;
                }
                else if (degreeToForward > 112.5f && degreeToForward <= 157.5f)
                {
                    frontVec = new Vector3(1, 0, -1).normalized;
                }
                else if (degreeToForward > 157.5f && degreeToForward <= 202.5f)
                {
                    frontVec = new Vector3(0, 0, -1);
                }
                else if (degreeToForward > 202.5f && degreeToForward <= 247.5f)
                {
                    frontVec = new Vector3(-1, 0, -1).normalized;
                }
                else if (degreeToForward > 247.5f && degreeToForward <= 292.5f)
                {
                    frontVec = new Vector3(-1, 0, 0);
                }
                else
                {
                    frontVec = new Vector3(-1, 0, 1).normalized;
                }
            }

            // The ray starts frontRaycastOffset ahead along the chosen direction and points toward
            // the ground. RaycastAll returns every hit, so the collider that triggered this call
            // can be found among them.
            RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position + frontVec * frontRaycastOffset, groundDetector.VectorToGrounded), frontRaycastDistance);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.GetInstanceID() == other.GetInstanceID())
                {
                    // A second ray straight down from the player finds the surface underneath. The
                    // enlargement proceeds only if that normal and the one ahead are within
                    // normalAngleMaxDiff degrees of each other.
                    if (Physics.Raycast(new Ray(transform.position, groundDetector.VectorToGrounded), out RaycastHit hit, frontRaycastDistance) && Vector3.Angle(hit.normal, hits[i].normal) <= normalAngleMaxDiff)
                    {
                        // Only BoxColliders are resized; any other collider type is just logged.
                        if (other.GetType() == typeof(BoxCollider))
                        {
                            Debug.Log("Rail Coll Correction");

                            BoxCollider boxColl = (BoxCollider)other;

                            // The plane's normal is the travel direction and it passes through the
                            // probe point; the player's starting side is stored so that crossing
                            // it can be detected.
                            Plane plane = new Plane(frontVec, transform.position + frontVec * frontRaycastOffset);

                            // If this collider is already enlarged, the size recorded by its first
                            // entry is reused instead of the current doubled size, so every entry
                            // for it restores the pre-enlargement size.
                            int existingIndex = boxColls.IndexOf(boxColl);
                            planes.Add(plane);
                            boxColls.Add(boxColl);
                            boxCollsOldSizes.Add(existingIndex >= 0 ? boxCollsOldSizes[existingIndex] : boxColl.size);
                            planesTimeReset.Add(3f);

                            beginPlaneSides.Add(plane.GetSide(transform.position));

                            // The travel direction is expressed in the collider's local axes, and
                            // accAngle is the mean of the absolute components. X is doubled if it
                            // is above the mean, then Y or else Z. Example: local direction
                            // (0.707, 0, 0.707) gives a mean of 0.471, so both X and Z are
                            // doubled.
                            Vector3 localFrontVector = (Quaternion.Inverse(other.transform.rotation) * frontVec);

                            float accAngle = (Mathf.Abs(localFrontVector.x) + Mathf.Abs(localFrontVector.y) + Mathf.Abs(localFrontVector.z)) / 3f;

                            

                            if (Mathf.Abs(localFrontVector.x) > accAngle)
                            {
                                boxColl.size = new Vector3(boxColl.size.x * 2, boxColl.size.y, boxColl.size.z);
                            }

                            if (Mathf.Abs(localFrontVector.y) > accAngle)
                            {
                                boxColl.size = new Vector3(boxColl.size.x, boxColl.size.y * 2, boxColl.size.z);
                            }
                            else if (Mathf.Abs(localFrontVector.z) > accAngle)
                            {
                                boxColl.size = new Vector3(boxColl.size.x, boxColl.size.y, boxColl.size.z * 2);
                            }
                        }
                        else
                        {
                            Debug.Log("Rail Coll WAS NOT BOX COLL");
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {

    }
}
