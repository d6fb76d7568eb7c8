using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ContentTests
    {
        [Fact]
        public void Explore()
        {
            TestGame.StartToMainMenu();
            TestGame.Input("click MatchmakingLobby.ButtonPlayLocalSplitscreen");
            Assert.True(TestGame.RunUntil(() => SceneManager.GetActiveScene().name == "Game" && Network.Inst != null && Network.Inst.State == GameState.BUILDING, 15));
            TestGame.Input("click GUIIngame.GoReady 0");
            Assert.True(TestGame.RunUntil(() => Network.Inst.State == GameState.GAME, 15));
            var ms = Object.FindObjectsOfType<KillEventsManager>();
            System.Console.WriteLine("MANAGERS " + ms.Length + " ids " + string.Join(",", ms.Select(m => m.SplitscreenPlayerID + "@" + (m.transform.parent == null ? "-" : m.transform.parent.name))));
            TestGame.Input("click PlayerStatsCollector.DieObstacle 0 0 7");
            TestGame.Frames(0.5f);
            System.IO.File.WriteAllText("/tmp/tkill/log.txt", TestGame.Log);
        }
    }
}
