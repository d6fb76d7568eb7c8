/*
 * Handles a checkpoint trigger: players passing through it report it to their
 * PlayerCheckpointManager, which can then recolor the frame and sign through the public setters.
 * Start measures the distance to the ground below, so that GetSkillBoxSpawnPos can place skill
 * boxes in a row near ground level.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    [SerializeField] Transform resetPose;
    [Space, SerializeField] GameObject frame;
    [SerializeField] GameObject sign;

    [SerializeField] Material defaultFrameMat;
    [SerializeField] Material reachedFrameMat;

    [SerializeField] Material defaultSignMat;
    [SerializeField] Material activeSignMat;

    [SerializeField] float skillBoxYOffsetWorld = 0.5415f;

    public Transform ResetPose { get => resetPose; set => resetPose = value; }

    /// <summary>
    /// Distance along -up to the nearest solid collider, left at 10 when nothing is hit.
    /// </summary>
    float distanceToGround = 10;

    void Start()
    {
        distanceToGround = 10;
        // Trigger colliders are ignored, so only solid geometry counts.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position, -transform.up), 10);
        for (int i = 0; i < hits.Length; i++)
        {
            if(hits[i].distance < distanceToGround && hits[i].collider.isTrigger == false)
            {
                distanceToGround = hits[i].distance;
            }
        }
    }

    void Update()
    {
        
    }


    private void OnTriggerEnter(Collider other)
    {
        // Both the local player and other players are reported, so each such collider needs a
        // PlayerCheckpointManager.
        if(other.tag == "Player" || other.tag == "OtherPlayer")
        {
            other.GetComponent<PlayerCheckpointManager>().setCheckpointReached(this);
        }
    }

    public void setReached()
    {
        if (frame)
        {
            MeshRenderer[] rends = frame.GetComponentsInChildren<MeshRenderer>();
            foreach (var item in rends)
            {
                item.material = reachedFrameMat;
            }
        }
    }

    public void resetRechead()
    {
        if (frame)
        {
            MeshRenderer[] rends = frame.GetComponentsInChildren<MeshRenderer>();
            foreach (var item in rends)
            {
                item.material = defaultFrameMat;
            }
        }
    }


    public void setActive()
    {
        if (sign)
        {
            sign.GetComponent<MeshRenderer>().material = activeSignMat;
        }
    }

    public void setInactive()
    {
        if (sign)
        {
            sign.GetComponent<MeshRenderer>().material = defaultSignMat;
        }
    }

    /// <summary>
    /// Spreads totalAmount boxes evenly across 12 local units from -6 to 6; for example, three
    /// boxes get width 3 and x = -3, 0 and 3. The height is skillBoxYOffsetWorld minus the ground
    /// distance, divided by the parent's local y scale.
    /// </summary>
    public Vector3 GetSkillBoxSpawnPos(int index, int totalAmount)
    {
        float width = 12f / (totalAmount + 1);
        return transform.TransformPoint(new Vector3(((index+1) * width) - 6, (-distanceToGround + skillBoxYOffsetWorld)/transform.parent.localScale.y, 0));
    }
}
