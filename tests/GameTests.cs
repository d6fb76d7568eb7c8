using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using MatchmakingServer;
using CubeRacer2Server;
using CubeRacer2Server.Games;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Jobs of joining and playing a game: direct connect, matchmaking, split-screen, weekly
    /// challenge, the in-game lobby, chat, admin commands and the escape menu.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// A game-server stand-in on a free port of this machine, as stubs/GameServer runs it.
        /// </summary>
        private static int startGameServer()
        {
            Server server = new Server(0);
            Game game = new Game(server, server.Port);
            server.ReceiveUdpData += game.ReceiveBytes;
            return server.Port;
        }

        private static bool inGame()
        {
            return SceneManager.GetActiveScene().name == "Game" && Network.Inst != null && Network.OwnID != 255;
        }

        private static int resetsInLog()
        {
            return TestGame.Log.Split('\n').Count(l => l == "[SERVER]: Resettings teams...");
        }

        private static void console(string line)
        {
            // Return also opens the chat, which takes the typing: the console is reopened to take it back.
            if (ElvizoConsole.PanelVisible)
            {
                TestGame.Input("key F2");
                TestGame.Input("wait 0.1");
            }
            TestGame.Input("key F2");
            TestGame.Input("type " + line);
            TestGame.Input("key Return");
        }

        /// <summary>
        /// The console's connect command joins a game server on that port.
        /// </summary>
        [Fact]
        public void ConsoleConnectJoinsGameServer()
        {
            int port = startGameServer();
            TestGame.StartToMainMenu();
            console("connect 127.0.0.1 " + port);

            Assert.True(TestGame.RunUntil(() => inGame() && Network.Inst.Players.Length == 1, 15));
            Assert.False(Network.IsSelfHost);
            Assert.Equal(SteamSelfInfo.SelfName, Network.Inst.GetPlayer(Network.OwnID).playername);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Quick match through the matchmaking stand-in finds the game server and joins it.
        /// </summary>
        [Fact]
        public void QuickMatchFindsGameServerAndJoinsIt()
        {
            int gamePort = startGameServer();
            Server matchmakingServer = new Server(0);
            new Matchmaker(matchmakingServer, IPAddress.Loopback, gamePort);
            TestGame.StartToMainMenu();
            FileManager.SetValue("matchmaking-server-ip", "127.0.0.1");
            FileManager.SetValue("matchmaking-server-port", matchmakingServer.Port);

            TestGame.Input("click MatchmakingLobby.ButtonGameQuickMatchClick");
            TestGame.Input("click MatchmakingLobby.StartQueueingClick");

            Assert.True(TestGame.RunUntil(() => TestGame.Log.Contains("Received found game server"), 10));
            Assert.True(TestGame.RunUntil(() => inGame() && Network.Inst.State == GameState.BUILDING && Network.Inst.Players.Length > 0, 15));
            Assert.Contains("[MATCHMAKING]: queue_solo from", TestGame.Log);
            Assert.Equal(new[] { SteamSelfInfo.SelfName }, Network.Inst.Players.Select(p => p.playername).ToArray());
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Started with the argument "lobby|42" (a friend's invite), the main menu joins that
        /// lobby through the matchmaking server; the invite panel opens and closes.
        /// </summary>
        [Fact]
        public void InviteArgumentJoinsLobby()
        {
            TestGame.CaptureLog();
            Server matchmakingServer = new Server(0);
            new Matchmaker(matchmakingServer, IPAddress.Loopback, startGameServer());
            string folder = Path.Combine(TestGame.DataPath, "invite");
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            string settings = "matchmaking-server-ip_S_127.0.0.1|matchmaking-server-port_I_" + matchmakingServer.Port;
            File.WriteAllText(Path.Combine(folder, "data", "inv.dat"), StringCipher.Encrypt(settings, FileManager.pp0 + StringCipher.pp1));

            string output = TestGame.RunProgram(folder, "\"lobby|42\"", "wait 3\nclick MatchmakingLobby.ButtonInviteFriendsClick\nwait 1\nclick MatchmakingLobby.ButtonFinishedInvitingFriendsClick\nquit\n");

            Assert.True(TestGame.Log.Contains("[MATCHMAKING]: join_lobby for lobby 42"), output);
            Assert.DoesNotContain("Exception:", output);
            Assert.DoesNotContain("' failed: ", output);
        }

        /// <summary>
        /// The local game runs on the in-process server with the local player (the only
        /// input device) in its list.
        /// </summary>
        [Fact]
        public void LocalSplitscreenRunsOnInProcessServer()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MatchmakingLobby.ButtonPlayLocalSplitscreen");
            Assert.True(TestGame.RunUntil(() => inGame() && Network.Inst.Players.Length == 1, 15));
            Assert.True(Network.IsSelfHost);
            Assert.False(Network.IsTutorial);
            Assert.Equal(SteamSelfInfo.SelfName, Network.Inst.GetPlayer(Network.OwnID).playername);
            Assert.Contains("[SERVER]: Player connected. ID: [0]", TestGame.Log);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The weather the server sends is applied to the map: its day light alone is on,
        /// its sky is shown and a prop stands on each of the map's spawns.
        /// </summary>
        [Fact]
        public void ServerWeatherIsAppliedToMap()
        {
            TestGame.StartLocalGame();
            WeatherManager weather = Object.FindObjectOfType<WeatherManager>();
            Assert.True(TestGame.RunUntil(() => TestGame.Log.Contains("Used random weather value: "), 15));

            int index = TestGame.Field<int>(weather, "currentWeatherIndex");
            GameObject[] dayLights = TestGame.Field<GameObject[]>(weather, "dayLights");
            Assert.InRange(index, 0, dayLights.Length - 1);
            Assert.Equal(Enumerable.Range(0, dayLights.Length).Select(i => i == index), dayLights.Select(l => l.activeSelf));
            Assert.Same(TestGame.Field<Material[]>(weather, "skyBoxes")[index], RenderSettings.skybox);
            Transform[] spawns = Object.FindObjectOfType<MapsManager>().Map.EnvironmentObjectSpawns;
            Assert.Equal(spawns.Select(t => t.position), TestGame.Field<System.Collections.Generic.List<GameObject>>(weather, "instEnvObjs").Select(o => o.transform.position));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// The weekly challenge loads "Game" on the in-process server, not self-hosted,
        /// and its manager stays to run the current challenge on its map.
        /// </summary>
        [Fact]
        public void WeeklyChallengeLoadsGameOnChallengeMap()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MatchmakingLobby.ButtonStartChallengeClick");

            Assert.True(TestGame.RunUntil(() => inGame() && Network.Inst.Players.Length == 1, 15));
            TestGame.Frames(0.2f);
            Assert.NotNull(Object.FindObjectOfType<WeeklyChallengeManager>());
            Assert.False(ServerInfo.PreInfosIsChallenge);
            Assert.False(Network.IsSelfHost);
            Assert.Equal(WeeklyChallengesData.Inst.GetCurrentChallenge().UniqueID, Inventory.LastAttemptedWeeklyChallenge);
            GameObject surrender = (GameObject)typeof(GUIEscapeMenu).GetField("buttonSurrender", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<GUIEscapeMenu>());
            Assert.Equal(GenLanguage.Translate("Retry"), surrender.GetComponentInChildren<TextMeshPro>(true).text);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Admin commands are ignored until "cheat adminmyself"; then setteams, setmap
        /// and resetserver reach the server, which takes no more teams than it splits into.
        /// </summary>
        [Fact]
        public void AdminCommandsNeedCheatThenReachServer()
        {
            TestGame.StartLocalGame();
            console("setteams 2");
            console("cheat nothing");
            TestGame.Frames(0.3f);
            Assert.Contains("Nope", TestGame.Log);
            Assert.DoesNotContain("Received admin settings", TestGame.Log);

            console("cheat adminmyself");
            console("setteams 2");
            console("setmap 3");
            Assert.Contains("Admin functions active", TestGame.Log);
            Assert.Contains("[SERVER]: Teams set to: 2 teams", TestGame.Log);
            Assert.True(TestGame.RunUntil(() => ServerInfo.CurrentMap == 3, 5));
            // More teams than the clients have colours for are refused.
            console("setteams 9");
            TestGame.Frames(0.3f);
            Assert.DoesNotContain("Teams set to: 9 teams", TestGame.Log);

            int resets = resetsInLog();
            console("resetserver");
            Assert.True(TestGame.RunUntil(() => resetsInLog() == resets + 1, 5));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// A map row picked in the host settings and applied is sent; the ready button
        /// readies the local player for a second and the server goes to ALL_READY.
        /// </summary>
        [Fact]
        public void HostSettingsApplyAndReadyTakesServerToAllReady()
        {
            TestGame.StartLocalGame();
            TestGame.Input("click GUIPlayerlist.ButtonHostSettingsClick");
            TestGame.Input("click HostSettings.ButtonPageClick 1");
            TestGame.Input("click HostSettingMapRow.ButtonMapClick 2");
            TestGame.Input("click HostSettings.ButtonApplyClick");
            // The settings sent begin with the picked map's id.
            ulong picked = TestGame.Field<ulong[]>(Object.FindObjectOfType<HostSettingMapRow>(), "mapIDs")[2];
            Assert.Equal((int)picked, System.BitConverter.ToInt32(TestGame.Field<byte[]>(Object.FindObjectOfType<HostSettings>(), "sendBytes"), 0));

            TestGame.Input("click GUIPlayerlist.ButtonReadyClick");
            Assert.True(Object.FindObjectOfType<GUIIngame>().IsSelfReady);
            Assert.True(TestGame.RunUntil(() => Network.Inst.State == GameState.ALL_READY, 5));
            // The local ready flag clears itself a second after going ready.
            Assert.True(TestGame.RunUntil(() => !Object.FindObjectOfType<GUIIngame>().IsSelfReady, 3));
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Chat commands answer in the chat; a rude word in another player's name is
        /// censored when the chat lists the players, other lines pass unchanged.
        /// </summary>
        [Fact]
        public void ChatCommandsAnswerAndRudeWordsAreCensored()
        {
            int port = startGameServer();
            UDPServer.UDPClient.Server otherPlayer = new UDPServer.UDPClient.Server("127.0.0.1", port);
            byte[] name = System.Text.Encoding.UTF8.GetBytes("Bad shit Driver");
            otherPlayer.SendUDPRel(new byte[] { 0, 0, 0, 0, 0, (byte)(22 + name.Length) }.Concat(new byte[22]).Concat(name).ToArray());
            TestGame.StartToMainMenu();
            console("connect 127.0.0.1 " + port);
            Assert.True(TestGame.RunUntil(() => inGame() && Network.Inst.Players.Length == 2, 15));

            TestGame.Input("key Return");
            foreach (string command in new[] { "/help", "/kick" })
            {
                TestGame.Input("type " + command);
                TestGame.Input("key Return");
            }
            otherPlayer.Stop();

            Assert.Contains("Chat:   /kick        Kick a player", TestGame.Log);
            Assert.Contains("Chat: Enter /kick [id] to kick a specific player", TestGame.Log);
            byte otherID = Network.Inst.Players.First(p => p.id != Network.OwnID).id;
            Assert.Contains("Chat:   [" + otherID + "] Bad **** Driver", TestGame.Log);
            Assert.Contains("Chat:   [" + Network.OwnID + "] " + SteamSelfInfo.SelfName, TestGame.Log);
            Assert.DoesNotContain("shit", TestGame.Log);
            TestGame.AssertNoExceptions();
        }

        /// <summary>
        /// Escape opens the escape menu; leaving asks first and then goes back to the
        /// main menu.
        /// </summary>
        [Fact]
        public void EscapeMenuLeavesToMainMenu()
        {
            TestGame.StartLocalGame();
            TestGame.Input("key Escape");
            TestGame.Input("click GUIEscapeMenu.ButtonBackToMenuClick");
            TestGame.Input("click GUIEscapeMenuDullyCheck.BackToMenu");

            Assert.True(TestGame.RunUntil(() => SceneManager.GetActiveScene().name == "MainMenuArrangement", 10));
            TestGame.AssertNoExceptions();
        }
    }
}
