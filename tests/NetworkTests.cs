/*
 * Drives a self-hosted two-player round through the in-process server by running engine frames in
 * real time, and checks the game states the client reports. The static connect info and
 * splitscreen count are set before the components are added. The finally block destroys both
 * objects, runs one frame so Unity's deferred Destroy takes effect, and puts the splitscreen count
 * back to 1 for later tests.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// A self-hosted round through the in-process server: two local players connect, get their
        /// ids, the player list and BUILDING; readying both takes the server to ALL_READY.
        /// </summary>
        [Fact]
        public void SelfHostedRoundGoesFromBuildingToAllReady()
        {
            MainmenuConnecting.ConnectInfo = new ConnectInfo { ip = "imitationServer", port = 35000, playername = "Tester", skin = 0, horn = 0 };
            SplitscreenManager.AmountOfSplitscreenPlayers = 2;
            GameObject serverObject = new GameObject("ServerProgram");
            serverObject.AddComponent<ServerProgram>();
            GameObject networkObject = new GameObject("Network");
            Network network = networkObject.AddComponent<Network>();
            List<GameState> changes = new List<GameState>();
            // Only the new state of each change is kept, so the asserts compare the exact order of
            // states reached.
            network.GameStateChange += (newState, oldState) => changes.Add(newState);
            try
            {
                runFramesUntil(() => network.State == GameState.BUILDING && network.Players.Length == 2);

                Assert.NotEqual(255, Network.OwnID);
                Assert.True(Network.IsSelfHost);
                Assert.Equal("Tester", network.GetPlayer(Network.OwnID).playername);
                Assert.Equal(new[] { GameState.BUILDING }, changes.ToArray());

                foreach (PlayerInfo player in network.Players)
                {
                    network.SendSelfReady(player.id, 255);
                }
                // Ready messages go to the server, which runs on its own timer, so the change
                // comes back only after more frames.
                runFramesUntil(() => changes.Contains(GameState.ALL_READY));

                Assert.Equal(new[] { GameState.BUILDING, GameState.ALL_READY }, changes.ToArray());
                Assert.Equal(GameState.ALL_READY, network.State);
            }
            finally
            {
                Object.Destroy(networkObject);
                Object.Destroy(serverObject);
                StandInHost.RunFrame(0.02f);
                SplitscreenManager.AmountOfSplitscreenPlayers = 1;
            }
        }

        /// <summary>
        /// The server runs on its own timer, so frames are run in real time for up to 10 seconds.
        /// </summary>
        private static void runFramesUntil(System.Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // The condition is checked before each frame; after 10 seconds the loop just returns,
            // so a timeout shows up as the failing assert that follows.
            while (!condition() && stopwatch.Elapsed.TotalSeconds < 10)
            {
                // A 0.02 s frame followed by a 20 ms sleep keeps game time roughly in step with
                // wall-clock time.
                StandInHost.RunFrame(0.02f);
                Thread.Sleep(20);
            }
        }
    }
}
