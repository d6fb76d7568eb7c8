/*
 * Holds the recording of one round for highlight replays. The constructor snapshots the round
 * number, every local splitscreen player, every remote player and the current obstacles.
 * RecordStamp then adds one obstacle sync counter per frame and, in the same step, tells each
 * player replay to record its pose at that timestamp.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoundReplay {
    /// <summary>
    /// Local splitscreen players come first, then remote players, so a remote player's index
    /// depends on how many local players there were.
    /// </summary>
    private List<PlayerRoundReplay> players;
    private List<float> syncCounters;
    private List<Obstacle> activeObstacles;
    private int roundNumber;
    Network network;
    ObstaclesNetworkReceiver obstaclesNetworkReceiver;

    public int RoundNumber {
        get {
            return roundNumber;
        }
    }

    public int PlayersAmount {
        get {
            return players.Count;
        }
    }

    public PlayerRoundReplay GetPlayer(int index) {
        if (index >= 0 && index < players.Count) {
            return players[index];
        }
        return null;
    }

    public RoundReplay(Network network, SplitscreenManager splitscreenManager, PlayersManager playersManager, ObstaclesNetworkReceiver obstaclesNetworkReceiver) {
        this.players = new List<PlayerRoundReplay>();
        this.syncCounters = new List<float>();
        this.activeObstacles = new List<Obstacle>();
        this.network = network;
        this.obstaclesNetworkReceiver = obstaclesNetworkReceiver;
        roundNumber = ServerInfo.CurrentRound;

        for (int i = 0; i < splitscreenManager.PlayersCount; i++) {
            PlayerMovement curPlayer = splitscreenManager.GetPlayerByIndex(i);
            PlayerInfo curPlayerInfo = network.GetPlayer(curPlayer.SplitscreenID);
            // Used when the network has no info for this splitscreen ID.
            string playerName = "No Name";
            if (curPlayerInfo != null) {
                playerName = curPlayerInfo.playername;
            }

            Color curPlayerColor = Color.white;
            // A preset skin's colour wins; a negative skin means a custom skin with its own main
            // colour.
            if (curPlayer.Skin >= 0) {
                curPlayerColor = Skins.Inst.skins[curPlayer.Skin].skinColor;
            } else {
                curPlayerColor = curPlayer.CustomSkinMainColor;
            }
            PlayerRoundReplay newRepl = new PlayerRoundReplay(curPlayer.SplitscreenID, playerName,
                curPlayer.MeshRenderer.sharedMaterial, curPlayerColor, curPlayer.Skin, curPlayer, null);
            players.Add(newRepl);
        }

        for (int i = 0; i < playersManager.OtherPlayers.Length; i++) {
            OtherPlayer curPlayer = playersManager.OtherPlayers[i];
            Color curPlayerColor = Color.white;
            if (curPlayer.Skin >= 0) {
                curPlayerColor = Skins.Inst.skins[curPlayer.Skin].skinColor;
            } else {
                curPlayerColor = curPlayer.CustomSkinMainColor;
            }
            PlayerRoundReplay newRepl = new PlayerRoundReplay(curPlayer.PlayerID, curPlayer.Playername,
                curPlayer.MeshRenderer.sharedMaterial, curPlayerColor, curPlayer.Skin, null, curPlayer);
            players.Add(newRepl);
        }

        for (int i = 0; i < obstaclesNetworkReceiver.Obstacles.Length; i++) {
            // Obstacle references are copied once here, so obstacles added later aren't part of
            // this replay.
            activeObstacles.Add(obstaclesNetworkReceiver.Obstacles[i]);
        }

        Debug.Log("Registered PlayerRoundReplay: " + players.Count);
    }

    public Obstacle[] ActiveObstacles {
        get {
            // Returns a new array on each call, so callers can't change the stored list.
            return activeObstacles.ToArray();
        }
    }

    public void RecordStamp(float timeStamp) {
        // One sync counter per stamp, taken together with the players' poses.
        syncCounters.Add(obstaclesNetworkReceiver.SyncCounter);
        for (int i = 0; i < players.Count; i++) {
            players[i].RecordPose(timeStamp);
        }
    }

    public List<float> SyncCounters {
        get {
            return syncCounters;
        }
    }

    public override string ToString() {
        return "Players: " + players.Count + (players.Count > 0 ? " Stamps amount: " + players[0].StampsAmount : "");
    }
}
