/*
 * Tracks, from trigger contacts, whether the player touches something solid and whether it is
 * inside a collider tagged "NonJump", and combines the two into IsGrounded. The trigger callbacks
 * set each flag and reset its timer. Update clears a flag once 0.2 seconds pass without an
 * OnTriggerStay refreshing it. Every 0.06 seconds while grounded, Update reduces the offset to the
 * last stayed-in collider to a unit axis vector and publishes it as VectorToGrounded. Each frame
 * it also mirrors the NonJump flag onto particle effect slot 0.
 */
using UnityEngine;

public class PlayerGroundDetector : MonoBehaviour
{
    private bool grounded = true;
    private bool insideNonJump = false;

    /// <summary>
    /// Seconds since OnTriggerStay last refreshed grounded and insideNonJump; Update uses them as
    /// 0.2 second timeouts.
    /// </summary>
    private float resetGroundedStay = 0;
    private float resetNonjumpStay = 0;

    private float recalcDownVec = 0;

    /// <summary>
    /// Last collider seen in OnTriggerStay, whether solid or a NonJump trigger; stays null until
    /// the first stay callback.
    /// </summary>
    private Collider curColl;

    [Header("References")]
    [SerializeField]
    private PlayerGroundedEffectParticles groundedEffectParticles;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        resetGroundedStay += Time.deltaTime;
        resetNonjumpStay += Time.deltaTime;

        // A contact that ends without OnTriggerExit still clears the flag within 0.2 seconds,
        // because nothing resets the timer any more.
        if(resetGroundedStay >= 0.2f)
        {
            resetGroundedStay = 0;
            grounded = false;
        }
        if(resetNonjumpStay >= 0.2f)
        {
            resetNonjumpStay = 0;
            insideNonJump = false;
        }

        recalcDownVec += Time.deltaTime;

        if(recalcDownVec >= 0.06f)
        {
            recalcDownVec = 0;

            if(grounded && curColl != null)
            {
                // ClosestPointOnBounds uses the collider's axis-aligned bounds, so this is the
                // offset from the player to the nearest point of that box.
                Vector3 downVec = curColl.ClosestPointOnBounds(transform.position) - transform.position;
                // Keeps only the strictly largest component as ±1, e.g. (0.1, -0.4, 0.2) becomes
                // (0, -1, 0); on a tie no branch runs and the raw offset is published unchanged.
                if(Mathf.Abs(downVec.x) > Mathf.Abs(downVec.y) && Mathf.Abs(downVec.x) > Mathf.Abs(downVec.z))
                {
                    downVec.y = 0;
                    downVec.z = 0;

                    downVec.x = 1 * Mathf.Sign(downVec.x);
                }
                else if(Mathf.Abs(downVec.y) > Mathf.Abs(downVec.x) && Mathf.Abs(downVec.y) > Mathf.Abs(downVec.z))
                {
                    downVec.y = 1 * Mathf.Sign(downVec.y);
                    downVec.z = 0;
                    downVec.x = 0;
                }
                else if(Mathf.Abs(downVec.z) > Mathf.Abs(downVec.x) && Mathf.Abs(downVec.z) > Mathf.Abs(downVec.y))
                {
                    downVec.y = 0;
                    downVec.z = 1 * Mathf.Sign(downVec.z);
                    downVec.x = 0;
                }

                VectorToGrounded = downVec;
            }
        }

        groundedEffectParticles.SetEffectEnabled(0, insideNonJump);
    }

    public bool IsGrounded
    {
        // Being inside a NonJump zone overrides solid contact, so IsGrounded is false there even
        // while standing on something.
        get{ return grounded && !insideNonJump; }
    }

    public Vector3 VectorToGrounded
    {
        get;
        protected set;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Solid ground means any non-trigger collider not tagged "Player".
        if (other.tag != "Player" && !other.isTrigger)
        {
            grounded = true;

            if(other.tag == "CubeGal")
            {
                SteamAchievementHandler.DropAchievement("cubegal_touch");
            }
        }
        // Checked on its own, so one collider can set both flags.
        if(other.tag == "NonJump")
        {
            insideNonJump = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag != "Player" && !other.isTrigger)
        {
            curColl = other;
            resetGroundedStay = 0;
            grounded = true;
        }
        if (other.tag == "NonJump")
        {
            curColl = other;
            resetNonjumpStay = 0;
            insideNonJump = true;   
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.tag != "Player" && !other.isTrigger)
        {
            // Exit clears the flag at once instead of waiting for the 0.2 second timeout.
            grounded = false;
        }
        if(other.tag == "NonJump")
        {
            insideNonJump = false;
        }
    }
}
