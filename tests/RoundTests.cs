using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// Job 15: a skill chosen in the building phase reaches the server with the ready message and
        /// comes back in the skills list, instantiated for the player.
        /// </summary>
        [Fact]
        public void ChosenSkillComesBackInSkillsList()
        {
            startLocalGame();
            GUISkillSelectionElement element = Object.FindObjectsOfType<GUISkillSelectionElement>().First(e => e.SkillInfo == Skills.Inst.skills[2]);
            ElvizoMenuCheckbox checkbox = element.GetComponentInChildren<ElvizoMenuCheckbox>();
            // The element's prefab binds its checkbox to it.
            checkbox.checkedChanged.AddListener(element.CheckedChanged);
            checkbox.ClickUp(Vector3.zero);

            TestGame.Input("click GUIIngame.GoReady 0");

            Assert.Equal(2, Object.FindObjectOfType<GUISkillSelection>().SelectedSkill);
            Assert.True(TestGame.RunUntil(() => Object.FindObjectsOfType<Skill>().Any(s => s.PlayerID == 0 && s.SkillID == 2), 15));
        }

        /// <summary>
        /// Job 16: surrendering through the escape menu ends the round; the points screen shows it and
        /// the round's experience is added.
        /// </summary>
        [Fact]
        public void SurrenderEndsRoundIntoPointsScreen()
        {
            Network network = startLocalGame();
            TestGame.Input("click GUIIngame.GoReady 0");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            int experience = Inventory.Experience;

            TestGame.Input("click GUIEscapeMenu.SetIsShown True");
            TestGame.Input("click GUIEscapeMenu.ButtonSurrenderClick");

            Assert.True(TestGame.RunUntil(() => network.State == GameState.POINTS_SCREEN, 30));
            TestGame.Frames(0.2f);
            Assert.Contains("Sending surrender", TestGame.Log);
            Assert.True(Inventory.Experience > experience);
            Assert.True(TestGame.RunUntil(() => Object.FindObjectsOfType<PointsScreenPlayerElement>().Length == 1, 10));
        }
    }
}
