/*
 * Places the obstacle held in hand so that one of its snap colliders lands on a target snap
 * collider, turned 180 degrees about its local up axis. The scroll wheel cycles which of the held
 * obstacle's snap colliders is used. The nearest Obstacle above the target collider becomes
 * ParentSnappingObstacle, and the previous one's glow is turned off. A reusable temporary parent
 * object carries the held obstacle through the alignment.
 */
using UnityEngine;

public class SnappingManager
{

    int currentSnapIndex = 0;

    GameObject tempParent = new GameObject("Snap Parent");

    public bool IsBeingSnappedRightNow { get; set; }
    public Obstacle ParentSnappingObstacle { get; protected set; }

    public void SnapObstacle(Obstacle inHand, Transform snapCollider)
    {

        if (Input.GetAxis("Mouse ScrollWheel") != 0f && inHand.CylceSnapColliders)
        {
            // Each frame with scroll input moves the index by one in the scroll direction;
            // wrapping happens further down.
            currentSnapIndex += (int) Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));
        }

        if(ParentSnappingObstacle != null)
        {
            ParentSnappingObstacle.IsGlowing = false;
        }
        ParentSnappingObstacle = null;
        // The search starts at the collider's parent and climbs to the root, taking the first
        // Obstacle found.
        for (Transform t = snapCollider.parent; t != null; t = t.parent)
        {
            if (t.GetComponent<Obstacle>() != null)
            {
                ParentSnappingObstacle = t.GetComponent<Obstacle>();
                break;
            }
        }

        Transform[] snappColliders = inHand.SnappColliders;

        if(snappColliders.Length != 0)
        {
            // Wraps in both directions: with 3 colliders, 3 becomes 0 and -1 becomes 2.
            if(currentSnapIndex >= snappColliders.Length)
            {
                currentSnapIndex = 0;
            }
            if (currentSnapIndex < 0)
            {
                currentSnapIndex = snappColliders.Length - 1;
            }
            // The pivot is reset, aligned to the chosen collider's world pose, then detached.
            // Parenting the held obstacle to it fixes the obstacle's offset from that collider.
            tempParent.transform.position = Vector3.zero;
            tempParent.transform.rotation = Quaternion.identity;
            tempParent.transform.localScale = new Vector3(1f, 1f, 1f);
            tempParent.transform.parent = snappColliders[currentSnapIndex];
            tempParent.transform.localPosition = Vector3.zero;
            tempParent.transform.localRotation = Quaternion.identity;
            tempParent.transform.parent = null;
            inHand.transform.parent = tempParent.transform;

            Debug.Log("Offset: " + inHand.transform.localPosition);
            // Moving the pivot onto the target carries the held obstacle with it.
            tempParent.transform.position = snapCollider.position;
            tempParent.transform.rotation = snapCollider.rotation;
            tempParent.transform.Rotate(0f, 180f, 0f, Space.Self);

            // Unparenting keeps the world pose; the scale is then reset to 1.
            inHand.transform.parent = null;
            inHand.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void ResetSnapIndex()
    {

        currentSnapIndex = 0;

    }
}
