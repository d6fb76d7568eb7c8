/*
 * Carries players up a funnel. The bottom trigger registers a player in three parallel lists. Each
 * FixedUpdate pushes every tracked player toward the top trigger, with an extra pull toward the
 * funnel's vertical axis, and drops players who have left the tapered volume. When a tracked
 * player reaches the top trigger, it is placed there and shot along the funnel's up at
 * topOutVelocity. An untracked player entering from the top is instead moved to topTransform and
 * sent toward a random point on the bottom face. The lists share indices, so every add or remove
 * touches all three.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleFunnel : Obstacle
{
    [SerializeField] private CanonBoostTrigger bottomTrigger;
    [SerializeField] private CanonBoostTrigger topTrigger;
    [SerializeField] private Transform bottomTransform;
    [SerializeField] private Transform topTransform;
    [SerializeField] private float topLocalPos = 0.0644f;
    [SerializeField] private Transform bottomCorner0;

    [SerializeField] private float upForce = 1f;
    [SerializeField] private float toMidForce = 1f;
    [SerializeField] private float topOutVelocity = 100f;
    [SerializeField] private float bottomOutVelocity = 50f;

    /// <summary>
    /// Parallel to rigsInside and playersGoingUp: index i in each refers to the same player.
    /// </summary>
    private List<PlayerMovement> playersInside = new List<PlayerMovement>();
    private List<Rigidbody> rigsInside = new List<Rigidbody>();
    private List<bool> playersGoingUp = new List<bool>();

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        bottomTrigger.triggerEnter += BottomTrigger_triggerEnter;
        topTrigger.triggerEnter += TopTrigger_triggerEnter;
    }

    private void FixedUpdate()
    {
        for(int i=0; i<playersInside.Count; i++) {
            // BottomTrigger adds every entry with true; entries flagged false would be left alone.
            if (!playersGoingUp[i]) continue; // player came from top, so dont touch him
            var trans = playersInside[i].transform;
            if(!isPlayerInside(trans)) {
                Debug.Log("Player outside");
                // After RemoveAt, i-- makes the next loop pass read the entry that moved into slot
                // i.
                playersInside.RemoveAt(i);
                rigsInside.RemoveAt(i);
                playersGoingUp.RemoveAt(i);
                i--;
                continue;
            }
            Vector3 up = (topTrigger.transform.position - playersInside[i].transform.position).normalized;

            // The direction is taken into local space, its local y is dropped, and it is taken
            // back to world space. This leaves only the part across the funnel axis. Its length
            // becomes factor, e.g. a direction 30° off the axis gives factor 0.5, so the centring
            // term is scaled by 0.25.
            Vector3 toMid = base.transform.InverseTransformDirection(up);
            toMid.y = 0f;
            toMid = base.transform.TransformDirection(toMid);
            float factor = toMid.magnitude;
            toMid.Normalize();

            // Both terms are multiplied by fixedDeltaTime. The centring term grows with the square
            // of the off-axis amount, so it is weak near the axis.
            rigsInside[i].AddForce(up * upForce * Time.fixedDeltaTime + toMid * toMidForce * Time.fixedDeltaTime * factor * factor);

        }
    }

    private bool isPlayerInside(Transform playerTrans) {
        Vector3 pos =  bottomTransform.InverseTransformPoint(playerTrans.position);
        // posY runs from 0 at the bottom face to 1 at the top face of bottomTransform's local box.
        float posY = pos.y + 0.5f; // shift because the pivot of the transform is in the middle
        if (posY < 0f || posY > 1f) return false;

        // The allowed |x| and |z| shrink linearly from 1 at the bottom to topLocalPos at the top.
        // Example: posY 0.5 gives 1 - 0.5 * 0.9356 = 0.5322.
        float topMax = 1f - posY * (1 - topLocalPos );
        if (Mathf.Abs(pos.x) <= topMax && Mathf.Abs(pos.z) <= topMax) return true;
        return false;
    }


    private void TopTrigger_triggerEnter(Collider c) {
        if (c.tag != "Player") return;

        var movement = c.GetComponent<PlayerMovement>();

        // A player not in the list reached the top trigger from outside, so they are sent down
        // rather than up.
        if (!playersInside.Contains(movement)) {


            // get rnd pos of player, move him slightly towards the center
            float rndX = UnityEngine.Random.Range(0f, 1f);
            float rndZ = UnityEngine.Random.Range(0f, 1f);
            // rndX 0 gives -x and 1 gives +x of bottomCorner0, so the point is spread across the
            // rectangle the corner spans around the centre.
            Vector3 position = new Vector3(
                - bottomCorner0.localPosition.x + bottomCorner0.localPosition.x * 2f * rndX,
                bottomCorner0.localPosition.y,
                -bottomCorner0.localPosition.z + bottomCorner0.localPosition.z * 2f * rndZ
            );
            position = base.transform.TransformPoint(position);
            Vector3 velocity = (position - topTrigger.transform.position).normalized;
            c.GetComponent<Rigidbody>().velocity = velocity * bottomOutVelocity;
            // The player is moved to topTransform after their velocity is set toward the chosen
            // bottom point.
            movement.transform.position = topTransform.transform.position;
        }
        else {
            for (int i = 0; i < playersInside.Count; i++) {
                if (playersInside[i] == movement) {
                    var idx = AudioManager.Play("Funnel_Out", false, -1f, 0f, true, movement.transform.position);
                    network.SendPlaySound(movement.SplitscreenID, idx, movement.transform.position, 255, Sounds.Inst.sounds[idx].volume);
                    Debug.Log("Shot player out top");
                    // Exit speed runs along the funnel's up axis, not along the player's current
                    // motion.
                    rigsInside[i].velocity = this.transform.up * topOutVelocity;
                    playersInside[i].transform.position = topTrigger.transform.position;
                    playersInside.RemoveAt(i);
                    rigsInside.RemoveAt(i);
                    playersGoingUp.RemoveAt(i);
                    break;
                }
            }
        }

    }

    private void BottomTrigger_triggerEnter(Collider c) {
        if (c.tag != "Player") return;

        var movement = c.GetComponent<PlayerMovement>();

        // A player already tracked is ignored, so re-entering the bottom trigger neither adds a
        // duplicate nor replays the sound.
        if (playersInside.Contains(movement)) return;


        var idx = AudioManager.Play("Funnel_In", false, -1f, 0f, true, movement.transform.position);
        network.SendPlaySound(movement.SplitscreenID, idx, movement.transform.position, 255, Sounds.Inst.sounds[idx].volume);

        playersInside.Add(movement);
        rigsInside.Add(c.GetComponent<Rigidbody>());
        playersGoingUp.Add(true);
    }
}
