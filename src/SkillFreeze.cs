/*
 * Freeze skill: the caster collects the IDs of other players within range and broadcasts them.
 * Each receiving instance plays particles and a sound at the caster. Then, for each listed player
 * not yet in the goal, it shows a frozen cube. If that player is local and in its free strategy,
 * it is also constrained for freezeTime and shown a screen overlay.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillFreeze : Skill
{
    [SerializeField] private float range = 10f;
    [SerializeField] private float freezeTime = 5f;
    [SerializeField] private GameObject cubeFrozenEffect;
    [SerializeField] private Sprite frozenOverlay;
    [SerializeField] private GameObject particles;

    private void Awake()
    {
        base.Awake();
    }
    private void Start()
    {
        base.Start();
    }
    void Update()
    {
        base.Update();
    }
    public override void ReceivePassthroughData(byte[] data)
    {
        playRaceLeaderboardAnimation();
        foreach (PlayerBase player in playersManager.GetPlayerList())
        {
            //create particle effect on all instances on other players
            if(player.PlayerID == playerID)
            {
                GameObject part = Instantiate(particles, player.transform.position, Quaternion.identity);
                Destroy(part, 3f);
                AudioManager.Play("FreezeSkill", false, -1f, 0f, true, player.transform.position);
            }
            bool isInReceivingList = false;
            // data is only a list of player IDs; a player counts only if it is listed and its Info
            // exists and is not in the goal.
            foreach(byte id in data)
            {
                if (player.PlayerID == id && player.Info != null && !player.Info.isInGoal)
                {
                    isInReceivingList = true;
                    break;
                }
            }
            if(isInReceivingList)
            {
                //affect player
                if(player.IsSelfPlayer)
                {
                    //only affect player in free-strategy
                    PlayerMovement movement = player.GetComponent<PlayerMovement>();
                    if (movement.CurrentStrategy == movement.GetFreeStrategy() && !movement.isInGoal())
                    {
                        // The constraint is applied only on the machine that owns the player;
                        // other machines only see the cube.
                        player.GetComponent<PlayerMovement>().ConstrainFor(freezeTime);
                        splitscreenManager.GetPlayerGUI(player.PlayerID).GetComponentInChildren<SkillOverlayEffect>().ShowSprite(frozenOverlay, freezeTime, 1f);
                    }
                }
                Debug.Log("Affected");
                GameObject effectCube = Instantiate(cubeFrozenEffect, player.transform.position, player.transform.rotation, player.transform);
                // The cube is parented to the player, so its local scale is the inverse of the
                // player's: a player scaled by 2 gives 0.5, so the cube's world scale comes out as
                // 1.
                effectCube.transform.localScale = new Vector3(1f / player.transform.localScale.x, 1f / player.transform.localScale.y, 1f / player.transform.localScale.z);
                CubeFrozen frozen = effectCube.GetComponent<CubeFrozen>();
                frozen.FadeInOutTime = 1f;
                frozen.FrozenTime = freezeTime;
            }

        }
    }
    protected override bool executeSkillSelf()
    {
        Vector3 myPos = splitscreenManager.GetPlayer(playerID).transform.position;
        List<PlayerBase> all = playersManager.GetPlayerList();
        List<byte> receivingPlayers = new List<byte>();
        foreach (PlayerBase p in all)
        {
            // The caster is excluded, and the distance must be strictly below range, so a player
            // exactly 10 units away is not frozen.
            if (p.PlayerID != playerID)
            {
                if ((p.transform.position - myPos).magnitude < range)
                    receivingPlayers.Add(p.PlayerID);
            }
        }
        //send effect data
        SendPassthroughData(receivingPlayers.ToArray());
        return true;
    }
}
