/*
 * A save-point skill: while in the free strategy, it moves this object to the player's position
 * and heading and registers it as the player's reset pose.
 */
using UnityEngine;

public class SkillSave : Skill
{
    void Start()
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
    }

    protected override bool executeSkillSelf()
    {
        PlayerMovement myMovement = splitscreenManager.GetPlayer(playerID);
        if (myMovement.CurrentStrategy != myMovement.GetFreeStrategy())
            return false;
        transform.position = myMovement.transform.position;
        transform.rotation = Quaternion.Euler(0f, myMovement.CurrentTurnDegree, 0f);
        myMovement.SetSkillResetPose(transform);
        // A one-byte zero payload; receivers only play the leaderboard animation.
        SendPassthroughData(new byte[1]);
        AudioManager.Play("SaveSpotSound");
        return true;
    }
}
