/*
 * Speed boost skill. While it is active, it replaces four tuning values on the owner's free
 * movement strategy with boosted ones and saves the originals. FixedUpdate counts the timer down
 * and then restores the saved values; OnDestroy also restores them if the player can still be
 * found. The isApplied flag means a restore only writes values that apply actually saved.
 */
using UnityEngine;

public class SkillBoost : Skill
{
    private float oldStandardForce;
    private float oldPrejumpBoost;
    private float oldMaxSpeed;
    private float oldFlatMaxSpeed;
    private bool isApplied;

    private float activeTimer = -1f;
    [SerializeField] private float time = 5f;
    [SerializeField] private float standardForce = 29f;
    [SerializeField] private float prejumpBoost = 1230f;
    [SerializeField] private float maxSpeed = 20f;
    [SerializeField] private float flatMaxSpeed = 25f;
    private void Start()
    {
        base.Start();
    }

    void Update()
    {
        base.Update();
    }
    private void FixedUpdate()
    {
        if (activeTimer >= 0f)
        {
            activeTimer -= Time.deltaTime;
            if (activeTimer <= 0f)
            {
                // The timer is set to -1 before restoring, so both FixedUpdate and
                // executeSkillSelf treat the boost as finished.
                activeTimer = -1f;
                reset(splitscreenManager.GetPlayer(playerID).GetFreeStrategy());
            }

        }
    }
    private void OnDestroy()
    {
        if(splitscreenManager.GetPlayer(playerID) != null)
        {
            reset(splitscreenManager.GetPlayer(playerID).GetFreeStrategy());
        }
    }

    public override void ReceivePassthroughData(byte[] data)
    {
        playRaceLeaderboardAnimation();
        AudioManager.Play("BoostSkill", false, -1f, 0f, true, Vector3.zero, playersManager.GetPlayer(playerID).transform);
    }

    protected override bool executeSkillSelf()
    {
        // Refuses while a boost is running or when the player is not in the free strategy;
        // returning false keeps the charge in Skill.Update.
        if (activeTimer >= 0f)
            return false;
        PlayerMovementFree free = splitscreenManager.GetPlayer(playerID).GetFreeStrategy();
        if (splitscreenManager.GetPlayer(playerID).CurrentStrategy != free)
            return false;
        activeTimer = time;
        apply(free);
        // With an empty payload, receivers only play the leaderboard animation and the boost
        // sound.
        SendPassthroughData(new byte[0]);
        return true;
    }

    private void apply(PlayerMovementFree strat)
    {
        isApplied = true;
        oldStandardForce = strat.StandardForce;
        oldPrejumpBoost = strat.PrejumpBoost;
        oldMaxSpeed = strat.MaxSpeed;
        oldFlatMaxSpeed = strat.FlatMaxSpeed;
        strat.StandardForce = standardForce;
        strat.PrejumpBoost = prejumpBoost;
        strat.MaxSpeed = maxSpeed;
        strat.FlatMaxSpeed = flatMaxSpeed;
    }
    private void reset(PlayerMovementFree strat)
    {
        if (isApplied)
        {
            strat.StandardForce = oldStandardForce;
            strat.PrejumpBoost = oldPrejumpBoost;
            strat.MaxSpeed = oldMaxSpeed;
            strat.FlatMaxSpeed = oldFlatMaxSpeed;
            isApplied = false;
        }
    }
}
