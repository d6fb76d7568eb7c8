/*
 * A two-press explode skill. The first press arms a blinking state without spending a charge; the
 * second kills the owner, deletes nearby obstacles and broadcasts the blast position. While armed,
 * Update sends a blink message every second, which receivers show as a beep and a red flash on the
 * player. Receivers of the blast message spawn particles and then either kill their own player or
 * push it away. If the owner dies while armed, the explosion fires at once, and reaching the goal
 * disarms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.ParticleSystemJobs;

public class SkillExplode : Skill
{
    [SerializeField] private float destroyRadius = 10f;
    [SerializeField] private float playersDieRadius = 10f;
    [SerializeField] private float playerKnockbackForce = 10f;
    [SerializeField] private GameObject explodeParticleSystem;

    ObstaclesNetworkReceiver obstaclesNetworkReceiver;

    private bool isBlinking;
    private float blinkS;

    private void Awake()
    {
        base.Awake();
    }
    private void Start()
    {
        base.Start();
        obstaclesNetworkReceiver = FindObjectOfType<ObstaclesNetworkReceiver>();
        if (isSelfPlayer())
        {
            // Only the local owner listens for its own death, so dying while armed triggers
            // SkillExplode_PlayerDie.
            playersManager.GetPlayer(PlayerID).GetComponent<PlayerMovement>().PlayerDie += SkillExplode_PlayerDie;
        }
    }
    void Update()
    {
        base.Update();
        if (isBlinking)
        {
            blinkS -= Time.deltaTime;
            if (blinkS <= 0f)
            {
                // blinkS starts at 0 when the skill is armed, so the first blink goes out on the
                // next frame and then once every second.
                blinkS = 1f;
                SendPassthroughData(new byte[] { 1, 0 });
            }
        }
    }
    public override void ReceivePassthroughData(byte[] data)
    {
        // Payload layout: byte 0 is the kind (1 for blink, 2 for explode) and byte 1 is unused
        // here; for kind 2, bytes 2 to 13 hold the position as three floats, 14 bytes in all.
        if (data.Length >= 2 && data[0] == 1)
        {
            //show blinking
            PlayerBase p = playersManager.GetPlayer(PlayerID);
            if (p != null)
            {
                AudioManager.Play("Skill_Explode_Beep", false, -1f, 0f, true, p.transform.position);
                p.gameObject.AddComponent<ExplodeBlinkingPlayer>();
            }
        }
        if (data.Length >= 14 && data[0] == 2)
        {
            playRaceLeaderboardAnimation();
            //explode animation
            Debug.Log("Play explosion animation");
            PlayerBase p = playersManager.GetPlayer(PlayerID);
            Vector3 pos = new Vector3(BitConverter.ToSingle(data, 2), BitConverter.ToSingle(data, 6), BitConverter.ToSingle(data, 10));
            if (p != null)
            {
                AudioManager.Play("Skill_Explode_Boom", false, -1f, 0f, true, pos);
                GameObject ps = Instantiate(explodeParticleSystem);
                ps.transform.position = pos;
                Vector3 myPos = Vector3.zero;
                // Each machine checks only its own player, which dies inside playersDieRadius and
                // is pushed away outside it.
                PlayerBase myPlayer = playersManager.GetPlayer(Network.OwnID);
                if (myPlayer != null)
                {
                    myPos = myPlayer.transform.position;
                    float dist = Vector3.Distance(myPos, pos);
                    if(dist <= playersDieRadius)
                    {
                        myPlayer.GetComponent<PlayerMovement>().Die();
                    }
                    else
                    {
                        // The push falls with the square of the distance: with
                        // playerKnockbackForce 10 at 20 units, it is 10 / 400 = 0.025 along the
                        // outward direction.
                        myPlayer.GetComponent<Rigidbody>().AddForce((myPos - pos).normalized * (1f/(dist*dist)) * playerKnockbackForce);
                    }
                }
                Destroy(ps, 10f);
            }
        }
    }
    protected override bool executeSkillSelf()
    {
        //blink or explode
        if (!isBlinking)
        {
            isBlinking = true;
            blinkS = 0f;
            AudioManager.Play("Skill_Explode_Sharpen");
            // Returning false keeps the charge and skips the cooldown; only the second press
            // returns true.
            return false;
        }
        else
        {
            isBlinking = false;
            //get distance to all the obstacles
            PlayerBase p = playersManager.GetPlayer(PlayerID);
            Vector3 myPos = p.transform.position;
            Obstacle[] obstacles = obstaclesNetworkReceiver.Obstacles;
            List<Obstacle> obst = new List<Obstacle>();
            for (int i = 0; i < obstacles.Length; i++)
            {
                // A cheap center-distance filter at twice destroyRadius comes first; the exact
                // test then uses the closest point on any child collider, and obstacles with a
                // negative InstanceID are skipped.
                if (Vector3.Distance(myPos, obstacles[i].transform.position) <= destroyRadius * 2f && obstacles[i].InstanceID >= 0)
                {
                    float closestSurfaceDistance = float.MaxValue;
                    for (int j = 0; j < obstacles[i].AllChildColliders.Length; j++)
                    {
                        float dist = Vector3.Distance(myPos, obstacles[i].AllChildColliders[j].ClosestPoint(myPos));
                        if (dist < closestSurfaceDistance)
                            closestSurfaceDistance = dist;
                    }
                    if (closestSurfaceDistance <= destroyRadius)
                        obst.Add(obstacles[i]);
                }
            }
            Debug.Log("Explode skill destroys: " + obst.Count + " obstacles");
            p.GetComponent<PlayerMovement>().Die();
            //delete obstacles
            network.SendDeleteObstacles(obst.ToArray());
            List<byte> explodeData = new List<byte>();
            explodeData.Add(2);
            explodeData.Add(0);
            explodeData.AddRange(BitConverter.GetBytes(myPos.x));
            explodeData.AddRange(BitConverter.GetBytes(myPos.y));
            explodeData.AddRange(BitConverter.GetBytes(myPos.z));
            SendPassthroughData(explodeData.ToArray());
            return true;
        }
    }
    private void OnDestroy()
    {
        PlayerBase p = playersManager.GetPlayer(PlayerID);
        if (p != null)
            p.GetComponent<PlayerMovement>().PlayerDie -= SkillExplode_PlayerDie;
    }
    private void SkillExplode_PlayerDie(Vector3 deathPosition, DeathCause deathCause)
    {
        if (isBlinking)
        {
            // Dying while armed detonates at once; this path bypasses Skill.Update, so
            // forceCooldown is called here to spend the charge.
            executeSkillSelf();
            forceCooldown();
        }
    }

    public override void GoalEvent(byte playerID)
    {
        base.GoalEvent(playerID);
        Debug.Log("Child goal event");
        if (isSelfPlayer())
        {
            CancelBlinking();
        }
    }

    public void CancelBlinking()
    {
        if (isBlinking)
        {
            isBlinking = false;
        }
    }
}
