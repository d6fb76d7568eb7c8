using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        /// <summary>
        /// The start reaches the main menu and writes the save; the console lists its
        /// commands and clears.
        /// </summary>
        [Fact]
        public void StartReachesMainMenuWritesSaveAndConsoleListsCommands()
        {
            File.Delete(FileManager.filePath);
            TestGame.StartToMainMenu();
            Assert.Equal("MainMenuArrangement", SceneManager.GetActiveScene().name);
            Assert.True(TestGame.RunUntil(() => File.Exists(FileManager.filePath), 10));

            TestGame.Input("key F2");
            TestGame.Input("type info");
            TestGame.Input("key Return");
            TestGame.Frames(0.5f);

            Assert.Contains("Displaying all registered commands", TestGame.Log);
            Assert.Contains("  connect         Connect directly to a specific ip and port", TestGame.Log);

            // clear empties the console down to its prefix.
            TestGame.Input("type clear");
            TestGame.Input("key Return");
            TestGame.Frames(0.5f);
            Assert.Equal("> ", TestGame.Field<TMPro.TMP_InputField>(Object.FindObjectOfType<ElvizoConsole>(), "inputField").text);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// No special event is running now, so the main menu's top bar shows the current
        /// weekly challenge instead of an event.
        /// </summary>
        [Fact]
        public void WithoutSpecialEventTopBarShowsWeeklyChallenge()
        {
            TestGame.StartToMainMenu();
            MatchmakingLobby lobby = Object.FindObjectOfType<MatchmakingLobby>();
            GameObject eventBar = TestGame.Field<GameObject>(lobby, "topBar");
            GameObject challengeBar = TestGame.Field<GameObject>(lobby, "topBarWeeklyChallenge");

            Assert.Equal(SpecialEventType.NONE, SpecialEvent.CurrentEvent.eventType);
            Assert.False(eventBar.activeSelf);
            Assert.True(challengeBar.activeSelf);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The tutorial button loads "Game" with the in-process server and the player joins it.
        /// </summary>
        [Fact]
        public void TutorialLoadsGameWithInProcessServer()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MatchmakingLobby.ButtonPlayTutorialClick");

            Assert.True(TestGame.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && Object.FindObjectOfType<Network>() != null && Network.OwnID != 255, 15));
            Assert.True(Network.IsTutorial);
            Assert.Contains("[SERVER]: Player connected. ID: [0]", TestGame.Log);
            TestGame.AssertNoExceptions();
        }
    }
}
