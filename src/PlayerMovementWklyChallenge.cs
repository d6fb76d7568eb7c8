/*
 * Free movement for the weekly challenge whose action handling processes resets only, and only
 * while outside the goal during game, pre-game or the start transition.
 */
using UnityEngine;

public class PlayerMovementWklyChallenge : PlayerMovementFree
{

    public WeeklyChallengeManager WeeklyChallengeManager { get; set; }

    protected override void handleActions()
    {
        if (!playerMovement.isInGoal())
        {
            if (network.State == GameState.GAME ||
                network.State == GameState.PRE_GAME ||
                network.State == GameState.TRANSITION_TO_START)
            {
                if (input.GetResetStartButton())
                {
                    playerMovement.resetToStart();
                    // Resetting to start also restarts the challenge, so WeeklyChallengeManager
                    // must be assigned before this button is pressed.
                    WeeklyChallengeManager.RestartChallenge();
                }
                else if (input.GetResetCPButton())
                {
                    playerMovement.resetToLast();
                }
            }
        }
    }
}
