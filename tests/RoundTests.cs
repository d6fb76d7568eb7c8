using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs of a self-hosted round.
    /// </summary>
    public class RoundTests
    {
        /// <summary>
        /// The local game through the in-process server, in its building phase.
        /// </summary>
        private static Network startLocalGame()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MatchmakingLobby.ButtonPlayLocalSplitscreen");
            Assert.True(TestGame.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && Network.Inst != null && Network.Inst.State == GameState.BUILDING, 15));
            return Network.Inst;
        }

        /// <summary>
        /// Job 14: readying takes the round through the race states up to the race itself.
        /// </summary>
        [Fact]
        public void ReadyingTakesRoundThroughRaceStates()
        {
            Network network = startLocalGame();
            List<GameState> changes = new List<GameState>();
            network.GameStateChange += (newState, oldState) => changes.Add(newState);

            TestGame.Input("click GUIIngame.GoReady 0");

            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            Assert.Equal(new[] { GameState.ALL_READY, GameState.TRANSITION_TO_START, GameState.PRE_GAME, GameState.GAME }, changes.ToArray());
            Assert.Contains("[SERVER]: Player [0] sent his obstacles. Amount: 0", TestGame.Log);
            Assert.Contains("[SERVER]: Player [0] has received the ALL OBSTACLES message", TestGame.Log);
        }
    }
}
