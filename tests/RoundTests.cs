using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs of a self-hosted round.
    /// </summary>
    public class RoundTests
    {
        /// <summary>
        /// Readying takes the round through the race states up to the race itself.
        /// </summary>
        [Fact]
        public void ReadyingTakesRoundThroughRaceStates()
        {
            Network network = TestGame.StartLocalGame();
            List<GameState> changes = new List<GameState>();
            network.GameStateChange += (newState, oldState) => changes.Add(newState);

            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");

            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            Assert.Equal(new[] { GameState.ALL_READY, GameState.TRANSITION_TO_START, GameState.PRE_GAME, GameState.GAME }, changes.ToArray());
            Assert.Contains("[SERVER]: Player [0] sent his obstacles. Amount: 0", TestGame.Log);
            Assert.Contains("[SERVER]: Player [0] has received the ALL OBSTACLES message", TestGame.Log);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A skill ticked in the skill choice reaches the server with the ready message and
        /// comes back in the skills list, instantiated for the player.
        /// </summary>
        [Fact]
        public void ChosenSkillComesBackInSkillsList()
        {
            TestGame.StartLocalGame();
            TestGame.Input("click GUIIngame.ButtonSkillClick");
            TestGame.Input("click GUISkillSelectionElement.CheckedChanged");
            int chosen = System.Array.IndexOf(Skills.Inst.skills, Object.FindObjectOfType<GUISkillSelectionElement>().SkillInfo);

            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");

            Assert.Equal(chosen, Object.FindObjectOfType<GUISkillSelection>().SelectedSkill);
            Assert.True(TestGame.RunUntil(() => Object.FindObjectsOfType<Skill>().Any(s => s.PlayerID == 0 && s.SkillID == chosen), 15));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The first round is a plain race without build time, so the build button does
        /// nothing; in the second round's building phase it opens building mode, and a category and
        /// an obstacle picked put that obstacle in hand.
        /// </summary>
        [Fact]
        public void SecondRoundBuildingHoldsPickedObstacle()
        {
            Network network = TestGame.StartLocalGame();
            GUIIngame gui = Object.FindObjectOfType<GUIIngame>();
            TestGame.Input("click GUIIngame.ButtonBuildClick");
            Assert.False(gui.IsInBuilding);
            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            TestGame.Input("key Escape");
            TestGame.Input("click GUIEscapeMenu.ButtonSurrenderClick");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.BUILDING, 45));
            TestGame.Frames(1f);

            TestGame.Input("click GUIIngame.ButtonBuildClick");
            Assert.True(gui.IsInBuilding);
            TestGame.Input("click ObstacleSelCategoryElement.ButtonClicked 0");
            TestGame.Input("click ObstacleSelObstacleElement.SelfButtonClick");
            EvolvableObstacle picked = Object.FindObjectOfType<ObstacleSelObstacleElement>().EvolvableObstacle;
            Assert.Equal(picked.basicObstacle, Object.FindObjectOfType<ObstacleSelectorPC>().CurrentSelectedObstacle);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Surrendering through the escape menu ends the round; the points screen shows it and
        /// the round's experience is added.
        /// </summary>
        [Fact]
        public void SurrenderEndsRoundIntoPointsScreen()
        {
            Network network = TestGame.StartLocalGame();
            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            int experience = Inventory.Experience;

            TestGame.Input("key Escape");
            TestGame.Input("click GUIEscapeMenu.ButtonSurrenderClick");

            Assert.True(TestGame.RunUntil(() => network.State == GameState.POINTS_SCREEN, 30));
            TestGame.Frames(0.2f);
            Assert.Contains("Sending surrender", TestGame.Log);
            Assert.True(Inventory.Experience > experience);
            Assert.True(TestGame.RunUntil(() => Object.FindObjectsOfType<PointsScreenPlayerElement>().Length == 1, 10));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// After the last round and the podest the map vote opens; the map of the panel the
        /// player clicked is the one the server switches to.
        /// </summary>
        [Fact]
        public void MapVoteSwitchesToVotedMap()
        {
            Network network = TestGame.StartLocalGame();
            Object.FindObjectOfType<ServerProgram>().SetAmountOfRounds(1);
            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.GAME, 15));
            TestGame.Input("key Escape");
            TestGame.Input("click GUIEscapeMenu.ButtonSurrenderClick");
            Assert.True(TestGame.RunUntil(() => network.State == GameState.PODEST, 60));
            Assert.True(TestGame.RunUntil(() => network.State == GameState.MAP_VOTE, 45));

            TestGame.Input("click MapVoteManager.MapPanelClick 1");
            // The maps the in-process server offers; the client shows them on its panels in this order.
            var games = (System.Collections.IDictionary)typeof(ServerProgram).GetField("games", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            int voted = TestGame.Field<List<int>>(games[0], "mapsToVote")[1];
            Assert.True(TestGame.RunUntil(() => network.State == GameState.BUILDING, 20));
            Assert.Contains("Switch map, going to building", TestGame.Log);
            Assert.True(TestGame.RunUntil(() => ServerInfo.CurrentMap == voted, 5));
            TestGame.AssertNoExceptions();
        }
    }
}
