/*
 * Connects the client to a game server, turns the client's actions into packets and turns the
 * server's packets into calls on the scene's scripts. Awake picks the transport from
 * MainmenuConnecting.ConnectInfo and sends the connect packet. Every Send method builds a byte
 * array headed by 0 and a message byte and passes it to send or sendRel, which choose between the
 * in-process ServerProgram and the UDP client. Incoming arrays go through receiveData into a
 * locked queue, and Update drains that queue on the main thread into handlePacket, which switches
 * on the second byte. Scripts put themselves into the public fields and lists; a handler skips a
 * field that is still null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The client's link to the game server. Connects as MainmenuConnecting.ConnectInfo says: ip
/// "imitationServer" talks to the scene's ServerProgram in process, any other ip to a game server
/// over UDP. Client packets start with 0, server packets with 128; the second byte is the message.
/// Received packets arrive on the server's or the socket's thread, are queued and are handled in
/// Update, where they go to the scripts that registered themselves here.
/// </summary>
public class Network : MonoBehaviour
{
    /// <summary>
    /// Handlers get the new state first and the previous one second; receiveState raises it only
    /// when the state really changes.
    /// </summary>
    public delegate void GameStateChangeEvent(GameState newState, GameState oldState);

    /// <summary>
    /// Raised on the main thread when the server's state changes.
    /// </summary>
    public event GameStateChangeEvent GameStateChange;

    /// <summary>
    /// Set in Awake, so it points at the most recently woken instance.
    /// </summary>
    public static Network Inst;
    /// <summary>
    /// The id the server gave the first local player; 255 until it has arrived.
    /// </summary>
    public static byte OwnID = 255;
    /// <summary>
    /// Copied from ServerInfo.PreInfoIsTutorial in Awake and also used there to rule out self
    /// hosting.
    /// </summary>
    public static bool IsTutorial;
    /// <summary>
    /// True only for an in-process server ("imitationServer") that is neither the tutorial nor a
    /// challenge. additionalBytes then sets the host flag for the first local player.
    /// </summary>
    public static bool IsSelfHost;

    /// <summary>
    /// NONE until the server's first state message.
    /// </summary>
    public GameState State = GameState.NONE;
    /// <summary>
    /// receivePlayerlist replaces the whole array on every player list message. It starts empty, so
    /// GetPlayer returns null until the first list arrives.
    /// </summary>
    public PlayerInfo[] Players = new PlayerInfo[0];

    /// <summary>
    /// Single scene scripts set these fields themselves. Every handler that uses one checks it for
    /// null, so a message that arrives before the script registers is dropped for that script.
    /// </summary>
    [NonSerialized] public SplitscreenManager SplitscreenManager;
    [NonSerialized] public PlayersManager PlayersManager;
    [NonSerialized] public ChatManager ChatManager;
    [NonSerialized] public ChatCommands ChatCommands;
    [NonSerialized] public AmpelManager AmpelManager;
    [NonSerialized] public BuildTimeLeft BuildTimeLeft;
    [NonSerialized] public GUIAllPlayersReadyCountdown GUIAllPlayersReadyCountdown;
    [NonSerialized] public ObstaclesNetworkReceiver ObstaclesNetworkReceiver;
    [NonSerialized] public BuildingManagerRemote BuildingManagerRemote;
    [NonSerialized] public BuildingCameraIndicators BuildingCameraIndicators;
    [NonSerialized] public SkillsInstanceManager SkillsInstanceManager;
    [NonSerialized] public SkillBoxManager SkillBoxManager;
    [NonSerialized] public WeatherManager WeatherManager;
    [NonSerialized] public HighlightsManager HighlightsManager;
    [NonSerialized] public CubeGallBomber CubeGallBomber;
    [NonSerialized] public PodestManager PodestManager;

    /// <summary>
    /// These lists can hold several scripts, such as one per splitscreen view. Every registered
    /// entry gets the same message, in list order.
    /// </summary>
    [NonSerialized] public List<GUIIngame> GUIIngame = new List<GUIIngame>();
    [NonSerialized] public List<GUIPlayerlist> GUIPlayerlist = new List<GUIPlayerlist>();
    [NonSerialized] public List<CreditsManager> CreditsManager = new List<CreditsManager>();
    [NonSerialized] public List<RaceResult> RaceResult = new List<RaceResult>();
    [NonSerialized] public List<RaceLeaderboard> RaceLeaderboards = new List<RaceLeaderboard>();
    [NonSerialized] public List<GUITimeLeftReachGoal> GUITimeLeftReachGoal = new List<GUITimeLeftReachGoal>();
    [NonSerialized] public List<PointsScreenManager> PointsScreenManager = new List<PointsScreenManager>();
    [NonSerialized] public List<MapVoteManager> MapVoteManager = new List<MapVoteManager>();
    [NonSerialized] public List<TeamsVote> TeamsVotes = new List<TeamsVote>();
    [NonSerialized] public List<KillEventsManager> KillEventsManagers = new List<KillEventsManager>();
    [NonSerialized] public List<ObstaclePlacer> ObstaclePlacers = new List<ObstaclePlacer>();
    [NonSerialized] public List<GUIGlobalServerMessage> GUIGlobalServerMessages = new List<GUIGlobalServerMessage>();
    [NonSerialized] public List<GUITopleftVoting> GUITopleftVotings = new List<GUITopleftVoting>();

    /// <summary>
    /// Only one of serverProgram and udpClient is set, depending on the connect ip. send and
    /// sendRel test serverProgram first.
    /// </summary>
    private ServerProgram serverProgram;
    /// <summary>
    /// Carries the in-process server's outgoing packets to receiveData; OnDestroy unsubscribes from
    /// it.
    /// </summary>
    private ServerOutImit serverOutImit;
    private UDPServer.UDPClient.Server udpClient;

    /// <summary>
    /// Shared between the thread that delivers packets and the main thread. Every access locks on
    /// the queue itself.
    /// </summary>
    private readonly Queue<byte[]> receivedPackets = new Queue<byte[]>();

    /// <summary>
    /// Ids of the local players in the order the server assigned them.
    /// </summary>
    private List<byte> localIDs = new List<byte>();
    /// <summary>
    /// Set by sendConnect to the number of players put into the connect packet (at least 1).
    /// receiveConnected accepts no more ids than this.
    /// </summary>
    private int localPlayersAmount;

    /// <summary>
    /// Once set, receiveState ignores every state message.
    /// </summary>
    private bool isMapEditor;
    /// <summary>
    /// Obstacle count from the last obstacles amount message; -1 before the first one.
    /// </summary>
    private int obstaclesAmount = -1;
    /// <summary>
    /// Replaced as a whole by each server info message. IsObstacleBlocked searches it with a linear
    /// Contains.
    /// </summary>
    private List<int> blockedObstacles = new List<int>();

    /// <summary>
    /// Created only when the chosen skin is negative; Update ticks it.
    /// </summary>
    private CustomSkinSender customSkinSender;
    /// <summary>
    /// Seconds since the last Tick. Update resets it to 0 once 0.1 s has passed, giving about ten
    /// ticks per second.
    /// </summary>
    private float customSkinSendCounter;
    /// <summary>
    /// Per sender id: the buffer being filled and the offset the next chunk must start at. A
    /// finished buffer is removed from customSkinBuffers.
    /// </summary>
    private Dictionary<byte, byte[]> customSkinBuffers = new Dictionary<byte, byte[]>();
    private Dictionary<byte, int> customSkinNextIndex = new Dictionary<byte, int>();

    private void Awake()
    {
        // Static fields outlive the scene, so OwnID is reset here. Otherwise Update could start
        // sending the custom skin with an id from an earlier session.
        Inst = this;
        OwnID = 255;

        // ServerProgram reads the same flag in its Awake; TutorialManager clears it in Start.
        IsTutorial = ServerInfo.PreInfoIsTutorial;
        // IsSelfHost is computed before the null check below, so in the map editor (no connect
        // info) it is false.
        ConnectInfo connectInfo = MainmenuConnecting.ConnectInfo;
        IsSelfHost = connectInfo != null && connectInfo.ip == "imitationServer" && !IsTutorial && !ServerInfo.PreInfosIsChallenge;
        // Without a connect info (the map editor) there is no server to talk to.
        if (connectInfo == null)
        {
            return;
        }

        if (connectInfo.ip == "imitationServer")
        {
            // The in-process case needs a ServerProgram in the scene. Its outgoing packets come
            // back through serverOutImit, which hands them to receiveData.
            serverProgram = FindObjectOfType<ServerProgram>();
            serverOutImit = new ServerOutImit();
            serverOutImit.ReceiveUdpData += receiveData;
            serverProgram.RegisterServerOutImit(serverOutImit);
        }
        else
        {
            // receiveData may be called on the socket's thread, which is why it only enqueues.
            udpClient = new UDPServer.UDPClient.Server(connectInfo.ip, connectInfo.port);
            udpClient.ReceiveUdpData += receiveData;
        }

        if (connectInfo.skin < 0)
        {
            // A negative skin value means a custom skin. The sender gets this Network so it can
            // send its packets through SendCustomSkinBytes.
            customSkinSender = new CustomSkinSender(this, connectInfo.skin);
        }

        // The connect packet goes out last, after the receive callback is hooked up, so the 128,0
        // answers cannot be missed.
        sendConnect();
    }

    private void Update()
    {
        // The lock is held only for each Dequeue, so handlePacket runs outside it and the other
        // thread can keep enqueuing. Packets are handled in the order they arrived, and packets
        // that arrive during this loop are handled in the same frame.
        while (true)
        {
            byte[] data;
            lock (receivedPackets)
            {
                if (receivedPackets.Count == 0)
                {
                    break;
                }
                data = receivedPackets.Dequeue();
            }
            handlePacket(data);
        }

        // Custom skin chunks carry the sender's id, so sending waits until the server has assigned
        // OwnID (255 means not yet).
        if (customSkinSender != null && OwnID != 255)
        {
            customSkinSendCounter += Time.deltaTime;
            if (customSkinSendCounter >= 0.1f)
            {
                customSkinSendCounter = 0f;
                customSkinSender.Tick();
            }
        }
    }

    private void OnDestroy()
    {
        if (udpClient != null)
        {
            // Stops the UDP client. For the in-process server, unsubscribing keeps a destroyed
            // Network from receiving further packets.
            udpClient.Stop();
        }
        if (serverOutImit != null)
        {
            serverOutImit.ReceiveUdpData -= receiveData;
        }
    }

    /// <summary>
    /// Called on the server's or the socket's thread.
    /// </summary>
    private void receiveData(byte[] data)
    {
        // Locks the same object Update locks while it dequeues, so the Queue is never touched by
        // both threads at once.
        lock (receivedPackets)
        {
            receivedPackets.Enqueue(data);
        }
    }

    public PlayerInfo GetPlayer(byte id)
    {
        // A linear search by server id; returns null when the id is not in the latest player list.
        for (int i = 0; i < Players.Length; i++)
        {
            if (Players[i].id == id)
            {
                return Players[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Blocked obstacles are the base obstacle ids the server's settings disable.
    /// </summary>
    public bool IsObstacleBlocked(int basicObstacle)
    {
        // The list is empty until the first server info message, so nothing is blocked before
        // then.
        return blockedObstacles.Contains(basicObstacle);
    }

    /// <summary>
    /// The map editor has no server: the state stays LEVEL_EDITOR_TEST.
    /// </summary>
    public void SetIsMapEditor()
    {
        // Set before any state message can arrive. Because receiveState then returns early, State
        // stays LEVEL_EDITOR_TEST.
        isMapEditor = true;
        State = GameState.LEVEL_EDITOR_TEST;
    }

    #region Sending

    /// <summary>
    /// In process, the array goes straight to ServerProgram.DataIn on the calling thread. Over UDP
    /// it goes through SendUdp. With neither set (map editor) the packet is dropped.
    /// </summary>
    private void send(byte[] data)
    {
        if (serverProgram != null)
        {
            serverProgram.DataIn(data);
        }
        else if (udpClient != null)
        {
            udpClient.SendUdp(data);
        }
    }

    /// <summary>
    /// The same as send except on the UDP path, which uses SendUDPRel. In process both paths end in
    /// DataIn.
    /// </summary>
    private void sendRel(byte[] data)
    {
        if (serverProgram != null)
        {
            serverProgram.DataIn(data);
        }
        else if (udpClient != null)
        {
            udpClient.SendUDPRel(data);
        }
    }

    /// <summary>
    /// Most significant byte first: 300 becomes 0, 0, 1, 44. toIntBE reads it back the same way,
    /// negative values included.
    /// </summary>
    private static void addIntBE(List<byte> bytes, int value)
    {
        bytes.Add((byte)(value >> 24));
        bytes.Add((byte)(value >> 16));
        bytes.Add((byte)(value >> 8));
        bytes.Add((byte)value);
    }

    /// <summary>
    /// Writes 12 bytes: x, y, z as 4-byte floats in BitConverter's machine byte order. toVector3
    /// reads them back at offsets +0, +4, +8.
    /// </summary>
    private static void addVector3(List<byte> bytes, Vector3 vector)
    {
        bytes.AddRange(BitConverter.GetBytes(vector.x));
        bytes.AddRange(BitConverter.GetBytes(vector.y));
        bytes.AddRange(BitConverter.GetBytes(vector.z));
    }

    /// <summary>
    /// What the server keeps for a local player and echoes in the player list: skin, horn, Steam
    /// id, level, elo, host flag (ints little-endian), then the name in UTF-8.
    /// </summary>
    private byte[] additionalBytes(int localIndex)
    {
        // receivePlayerlist reads this layout back at offsets 0 (skin), 4 (horn), 8 (Steam id, 8
        // bytes), 16 (level), 17 (elo), 21 (host flag) and 22 (name). That gives 22 fixed bytes,
        // with the name filling the rest of the length.
        ConnectInfo connectInfo = MainmenuConnecting.ConnectInfo;
        List<byte> bytes = new List<byte>();
        bytes.AddRange(BitConverter.GetBytes(connectInfo.skin));
        bytes.AddRange(BitConverter.GetBytes(connectInfo.horn));
        // Only the first local player sends the Steam id; splitscreen players send 0.
        bytes.AddRange(BitConverter.GetBytes(localIndex == 0 ? SteamSelfInfo.SelfSteamID : 0UL));
        // The level is cast to one byte, so only its low 8 bits are kept.
        bytes.Add((byte)PlayerExperience.GetExpLevel(Inventory.Experience));
        bytes.AddRange(BitConverter.GetBytes(Inventory.EloPoints));
        bytes.Add((byte)(localIndex == 0 && (IsSelfHost || ServerInfo.WasSelfLobbyHost) ? 1 : 0));
        // Further splitscreen players are named after the first with their number.
        bytes.AddRange(Encoding.UTF8.GetBytes(localIndex == 0 ? connectInfo.playername : connectInfo.playername + " " + (localIndex + 1)));
        return bytes.ToArray();
    }

    /// <summary>
    /// 0,0: for every local player a 4-byte big-endian length and its additional bytes. The server
    /// answers each with 128,0 and the player's id, in the same order.
    /// </summary>
    private void sendConnect()
    {
        // At least one player is always sent, even when the splitscreen count is 0.
        localPlayersAmount = Mathf.Max(1, SplitscreenManager.AmountOfSplitscreenPlayers);
        // Example with two local players and 30 and 32 additional bytes: 0, 0, then 0,0,0,30 and
        // 30 bytes, then 0,0,0,32 and 32 bytes.
        List<byte> bytes = new List<byte>() { 0, 0 };
        for (int i = 0; i < localPlayersAmount; i++)
        {
            byte[] additionals = additionalBytes(i);
            addIntBE(bytes, additionals.Length);
            bytes.AddRange(additionals);
        }
        // The server's 128,0 answers fill localIDs in this order. SendSelfInfo pairs localIDs[i]
        // with additionalBytes(i) on that basis.
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0,19: refreshes the additional bytes of every local player.
    /// </summary>
    public void SendSelfInfo()
    {
        // Unlike the connect packet, each entry starts with the player's assigned id. Only players
        // that already have an id are included.
        List<byte> bytes = new List<byte>() { 0, 19 };
        for (int i = 0; i < localIDs.Count; i++)
        {
            byte[] additionals = additionalBytes(i);
            bytes.Add(localIDs[i]);
            addIntBE(bytes, additionals.Length);
            bytes.AddRange(additionals);
        }
        // Before the first 128,0 answer the packet would hold only its header, so nothing is sent.
        if (localIDs.Count > 0)
        {
            send(bytes.ToArray());
        }
    }

    public void SendOwnPosition(Vector3 position, Vector3 rotation, Vector3 velocity, Vector3 angularVelocity, byte playerID, byte particleEffectsByte, float turnDegree, float turnDegreeX)
    {
        // After the 3-byte header come four vectors (48 bytes), the effects byte and two floats,
        // which is 57 bytes after the id. The server's 128,7 relays entries in a matching 58-byte
        // layout, id included.
        List<byte> bytes = new List<byte>() { 0, 1, playerID };
        addVector3(bytes, position);
        addVector3(bytes, rotation);
        addVector3(bytes, velocity);
        addVector3(bytes, angularVelocity);
        bytes.Add(particleEffectsByte);
        bytes.AddRange(BitConverter.GetBytes(turnDegree));
        bytes.AddRange(BitConverter.GetBytes(turnDegreeX));
        send(bytes.ToArray());
    }

    /// <summary>
    /// The server toggles the player's ready flag and keeps the chosen skill.
    /// </summary>
    public void SendSelfReady(byte playerID, byte skill)
    {
        // Both the ready toggle and the skill go in one packet of four bytes.
        sendRel(new byte[] { 0, 2, playerID, skill });
    }

    public void SendSelfInGoal(List<byte> otherPlayerIDs, List<int> amountsHelpfull, List<int> amountsDeadly)
    {
        // The single-player form uses OwnID, so it needs the 128,0 answer to have arrived.
        SendSelfInGoal(OwnID, otherPlayerIDs, amountsHelpfull, amountsDeadly);
    }

    /// <summary>
    /// 0,3: then for each other player whose obstacles counted its id, deadly and helpful amounts
    /// (2 bytes big-endian each).
    /// </summary>
    public void SendSelfInGoal(byte playerID, List<byte> otherPlayerIDs, List<int> amountsHelpfull, List<int> amountsDeadly)
    {
        // Built by goalBytes with message byte 3; SendSelfSurrender uses the same layout with 10.
        send(goalBytes(3, playerID, otherPlayerIDs, amountsHelpfull, amountsDeadly));
    }

    public void SendSelfSurrender(byte playerID, List<byte> otherPlayerIDs, List<int> amountsHelpfull, List<int> amountsDeadly)
    {
        send(goalBytes(10, playerID, otherPlayerIDs, amountsHelpfull, amountsDeadly));
    }

    private byte[] goalBytes(byte message, byte playerID, List<byte> otherPlayerIDs, List<int> amountsHelpfull, List<int> amountsDeadly)
    {
        // Each entry is five bytes, with deadly before helpful even though the parameters list
        // helpful first. Values keep only their low 16 bits: 70000 is sent as 4464. Both amount
        // lists must be at least as long as otherPlayerIDs.
        List<byte> bytes = new List<byte>() { 0, message, playerID };
        for (int i = 0; i < otherPlayerIDs.Count; i++)
        {
            bytes.Add(otherPlayerIDs[i]);
            bytes.Add((byte)(amountsDeadly[i] >> 8));
            bytes.Add((byte)amountsDeadly[i]);
            bytes.Add((byte)(amountsHelpfull[i] >> 8));
            bytes.Add((byte)amountsHelpfull[i]);
        }
        return bytes.ToArray();
    }

    /// <summary>
    /// 0,4: obstacle id and serialized length (big-endian), then the serialized bytes, per obstacle.
    /// </summary>
    public void SendBuiltObstacles(byte playerID, Obstacle[] obstacles)
    {
        List<byte> bytes = new List<byte>() { 0, 4, playerID };
        for (int i = 0; i < obstacles.Length; i++)
        {
            // Each obstacle adds 8 header bytes before its serialized bytes. The server can split
            // the packet again using the length field.
            byte[] serialized = obstacles[i].Serialize();
            addIntBE(bytes, obstacles[i].ObstacleID);
            addIntBE(bytes, serialized.Length);
            bytes.AddRange(serialized);
        }
        send(bytes.ToArray());
    }

    public void SendGotAllObstacles(byte playerID)
    {
        send(new byte[] { 0, 5, playerID });
    }

    public void SendRequestAllObstacles(byte playerID)
    {
        send(new byte[] { 0, 6, playerID });
    }

    public void SendPointsScreenFinished(byte playerID)
    {
        sendRel(new byte[] { 0, 7, playerID });
    }

    public void SendSelfDisconnect(byte[] playerIDs)
    {
        List<byte> bytes = new List<byte>() { 0, 14 };
        bytes.AddRange(playerIDs);
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0,11: a map index of -1 and a team amount of -1 leave those unchanged.
    /// </summary>
    public void SendAdminSettings(int mapIndex, ulong customMapID, bool resetToDefault, int amountOfTeams)
    {
        // Sent as OwnID, not as a chosen local player. mapIndex, the custom map id and
        // amountOfTeams are in BitConverter's machine order, not big-endian.
        List<byte> bytes = new List<byte>() { 0, 11, OwnID };
        bytes.AddRange(BitConverter.GetBytes(mapIndex));
        bytes.AddRange(BitConverter.GetBytes(customMapID));
        bytes.Add(resetToDefault ? (byte)1 : (byte)0);
        bytes.AddRange(BitConverter.GetBytes(amountOfTeams));
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// A vote index of -1 withdraws the vote.
    /// </summary>
    public void SendOwnMapVote(int voteIndex, byte playerID)
    {
        // The second byte after the id is a has-vote flag. For -1 the index byte becomes 255, but
        // the flag 0 tells the server there is no vote. Indexes above 255 keep only their low
        // byte.
        send(new byte[] { 0, 12, playerID, voteIndex != -1 ? (byte)1 : (byte)0, (byte)voteIndex });
    }

    /// <summary>
    /// The server hands these to every client unchanged as 128,24.
    /// </summary>
    public void SendObstaclePassthroughData(Obstacle obstacle, byte[] data)
    {
        // The instance id is big-endian, and receiveObstaclePassthroughData reads it back with
        // toIntBE at offset 3.
        List<byte> bytes = new List<byte>() { 0, 15, OwnID };
        addIntBE(bytes, obstacle.InstanceID);
        bytes.AddRange(data);
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// The server hands these to every client unchanged as 128,25.
    /// </summary>
    public void SendSkillPassthroughData(byte skillID, byte playerID, byte singleShot, byte[] data)
    {
        // The byte order playerID, skillID, singleShot matches what case 25 hands on as data[2],
        // data[3], data[4].
        List<byte> bytes = new List<byte>() { 0, 16, playerID, skillID, singleShot };
        bytes.AddRange(data);
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0,17: obstacle id, assigned instance id and serialized length (big-endian), then the
    /// serialized bytes, per obstacle. Each send replaces the player's earlier set.
    /// </summary>
    public void SendRemoteBuiltObstacles(byte playerID, Obstacle[] obstacles, int[] assignedIDs)
    {
        // The same as SendBuiltObstacles plus the assigned instance id, so each entry has 12
        // header bytes. readObstacles uses this same layout when the server relays it.
        List<byte> bytes = new List<byte>() { 0, 17, playerID };
        for (int i = 0; i < obstacles.Length; i++)
        {
            byte[] serialized = obstacles[i].Serialize();
            addIntBE(bytes, obstacles[i].ObstacleID);
            addIntBE(bytes, assignedIDs[i]);
            addIntBE(bytes, serialized.Length);
            bytes.AddRange(serialized);
        }
        send(bytes.ToArray());
    }

    public void SendOwnBuildingCameraPos(Vector3 position, Vector3 rotation, byte playerID)
    {
        List<byte> bytes = new List<byte>() { 0, 18, playerID };
        addVector3(bytes, position);
        addVector3(bytes, rotation);
        send(bytes.ToArray());
    }

    /// <summary>
    /// CustomSkinSender builds the packets with the message byte the server answers with (29 a
    /// chunk, 30 the meta); they go to the server as 0,20 and 0,21.
    /// </summary>
    public void SendCustomSkinBytes(byte[] data)
    {
        // Cloning leaves the caller's array unchanged, so CustomSkinSender can send it again on
        // the next round. Only message byte 29 maps to 20; every other value maps to 21.
        byte[] bytes = (byte[])data.Clone();
        bytes[1] = data[1] == 29 ? (byte)20 : (byte)21;
        send(bytes);
    }

    public void SendOwnCurrentCheckpoint(byte playerID, byte checkpointIndex)
    {
        send(new byte[] { 0, 23, playerID, checkpointIndex });
    }

    /// <summary>
    /// 0 votes for the left side, 1 for the right.
    /// </summary>
    public void SendTeamsModeOwnVote(byte vote)
    {
        sendRel(new byte[] { 0, 24, OwnID, vote });
    }

    // The messages below have no handler in Game; only a dedicated server reads them.

    public void SendChatMessage(byte playerID, bool isGlobalChat, string message)
    {
        // The message is UTF-8 with no length field; it runs to the end of the packet.
        List<byte> bytes = new List<byte>() { 0, 13, playerID, isGlobalChat ? (byte)1 : (byte)0 };
        bytes.AddRange(Encoding.UTF8.GetBytes(message));
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0 normal, 2 in the obstacle shop, 3 building.
    /// </summary>
    public void SendReadyState(byte readyState)
    {
        send(new byte[] { 0, 25, OwnID, readyState });
    }

    public void SendPlaySound(int playerID, int soundIndex, Vector3 position, int followPlayerID = 255, float volume = 1f)
    {
        // The player id and followPlayerID are cast to one byte each. The default 255 is the same
        // value OwnID uses for no id.
        List<byte> bytes = new List<byte>() { 0, 26, (byte)playerID };
        bytes.AddRange(BitConverter.GetBytes(soundIndex));
        addVector3(bytes, position);
        bytes.Add((byte)followPlayerID);
        bytes.AddRange(BitConverter.GetBytes(volume));
        send(bytes.ToArray());
    }

    public void SendKillEvent(byte playerID, KillEventType killEventType)
    {
        sendRel(new byte[] { 0, 29, playerID, (byte)killEventType });
    }

    public void SendCommandVote(byte playerID, int commandID, byte[] additionalBytes)
    {
        sendRel(commandBytes(30, playerID, commandID, additionalBytes));
    }

    public void SendCommandVoteForce(byte playerID, int commandID, byte[] additionalBytes)
    {
        sendRel(commandBytes(31, playerID, commandID, additionalBytes));
    }

    private byte[] commandBytes(byte message, byte playerID, int commandID, byte[] additionalBytes)
    {
        // The command id is cut to its low byte. The additional bytes run to the end of the packet
        // with no length.
        List<byte> bytes = new List<byte>() { 0, message, playerID, (byte)commandID };
        bytes.AddRange(additionalBytes);
        return bytes.ToArray();
    }

    public void SendPlayerReport(byte playerID, byte reportedPlayerID)
    {
        sendRel(new byte[] { 0, 32, playerID, reportedPlayerID });
    }

    public void SendPlayEmote(byte playerID, int emoteIndex)
    {
        List<byte> bytes = new List<byte>() { 0, 33, playerID };
        bytes.AddRange(BitConverter.GetBytes(emoteIndex));
        sendRel(bytes.ToArray());
    }

    public void SendSelfJump(byte playerID)
    {
        send(new byte[] { 0, 34, playerID });
    }

    public void SendDropCubeGalBomb(byte targetPlayerID)
    {
        sendRel(new byte[] { 0, 35, targetPlayerID });
    }

    public void SendExplodeCubeGalBomb(Vector3 position)
    {
        // The bomb's owner in the packet is always OwnID, whatever local player triggered it.
        List<byte> bytes = new List<byte>() { 0, 36, OwnID };
        addVector3(bytes, position);
        sendRel(bytes.ToArray());
    }

    public void SendBuildingPing(Vector3 position)
    {
        List<byte> bytes = new List<byte>() { 0, 37, OwnID };
        addVector3(bytes, position);
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// The settings bytes as HostSettings lays them out.
    /// </summary>
    public void SendHostSettings(byte[] settings)
    {
        // The settings bytes follow the header unchanged, without a length field.
        List<byte> bytes = new List<byte>() { 0, 38, OwnID };
        bytes.AddRange(settings);
        sendRel(bytes.ToArray());
    }

    public void SendSkillBoxPickup(byte playerID, byte skillID, int boxID)
    {
        List<byte> bytes = new List<byte>() { 0, 39, playerID, skillID };
        bytes.AddRange(BitConverter.GetBytes(boxID));
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0,40: the instance ids (big-endian) of the obstacles to remove.
    /// </summary>
    public void SendDeleteObstacles(Obstacle[] obstacles)
    {
        // Each instance id takes 4 bytes, so the server can read the list to the end of the
        // packet.
        List<byte> bytes = new List<byte>() { 0, 40, OwnID };
        for (int i = 0; i < obstacles.Length; i++)
        {
            addIntBE(bytes, obstacles[i].InstanceID);
        }
        sendRel(bytes.ToArray());
    }

    /// <summary>
    /// 0,41: per highlight a 4-byte length and its serialized bytes.
    /// </summary>
    public void SendHighlightInstances(HighlightInstance[] highlights)
    {
        List<byte> bytes = new List<byte>() { 0, 41, OwnID };
        for (int i = 0; i < highlights.Length; i++)
        {
            byte[] serialized = highlights[i].Serialize();
            // Unlike the obstacle messages, this length uses BitConverter's machine order, not
            // addIntBE.
            bytes.AddRange(BitConverter.GetBytes(serialized.Length));
            bytes.AddRange(serialized);
        }
        sendRel(bytes.ToArray());
    }

    #endregion

    #region Receiving

    private static int toIntBE(byte[] data, int index)
    {
        // The inverse of addIntBE: 0, 0, 1, 44 gives 300. A first byte of 128 or more gives a
        // negative int.
        return (data[index] << 24) | (data[index + 1] << 16) | (data[index + 2] << 8) | data[index + 3];
    }

    private static Vector3 toVector3(byte[] data, int index)
    {
        return new Vector3(BitConverter.ToSingle(data, index), BitConverter.ToSingle(data, index + 4), BitConverter.ToSingle(data, index + 8));
    }

    private void handlePacket(byte[] data)
    {
        // Packets from the server start with 128. Anything shorter than two bytes or with another
        // first byte is ignored, and message bytes that have no case below fall through without
        // effect.
        if (data.Length < 2 || data[0] != 128)
        {
            return;
        }

        switch (data[1])
        {
            case 0: receiveConnected(data[2]); break;
            case 1: receivePlayerlist(data); break;
            case 2: receiveState((GameState)data[2]); break;
            case 3:
                // Pairs of id and ready value. The loop stops before a pair that lacks its second
                // byte, and every player list gets every pair.
                for (int i = 2; i + 1 < data.Length; i += 2)
                {
                    foreach (GUIPlayerlist playerlist in GUIPlayerlist)
                    {
                        playerlist.SetPlayerReady(data[i], data[i + 1]);
                    }
                }
                break;
            case 4:
                if (GUIAllPlayersReadyCountdown != null)
                {
                    GUIAllPlayersReadyCountdown.SetSecondsLeft(data[2]);
                }
                break;
            case 5:
                if (AmpelManager != null)
                {
                    AmpelManager.SetAmpelState(data[2]);
                }
                break;
            case 6: receiveServerInfo(data); break;
            case 7:
                // Each player's entry: id, position, rotation, velocity, angular velocity, then the
                // effects byte and the two turn degrees.
                for (int i = 2; i + 58 <= data.Length; i += 58)
                {
                    if (PlayersManager != null)
                    {
                        PlayersManager.SetPlayerPosition(data[i], toVector3(data, i + 1), toVector3(data, i + 13), toVector3(data, i + 25), toVector3(data, i + 37), data[i + 49], BitConverter.ToSingle(data, i + 50), BitConverter.ToSingle(data, i + 54));
                    }
                }
                break;
            case 9:
                if (ObstaclesNetworkReceiver != null)
                {
                    ObstaclesNetworkReceiver.SetSyncCounter(toIntBE(data, 2));
                }
                break;
            case 10: receivePlayersInGoal(data); break;
            case 11:
                // Read even when BuildTimeLeft is not registered, because every GUIIngame still
                // needs it: building is allowed only while time left is above 0.
                float buildTimeLeft = BitConverter.ToSingle(data, 2);
                if (BuildTimeLeft != null)
                {
                    BuildTimeLeft.SetTimeLeft(buildTimeLeft);
                }
                foreach (GUIIngame guiIngame in GUIIngame)
                {
                    guiIngame.SetIsBuildingAllowed(buildTimeLeft > 0f);
                }
                break;
            case 12:
                // Five-byte entries: id, then the race points as a big-endian int.
                for (int i = 2; i + 5 <= data.Length; i += 5)
                {
                    foreach (GUIPlayerlist playerlist in GUIPlayerlist)
                    {
                        playerlist.SetPlayerRacePoints(data[i], toIntBE(data, i + 1));
                    }
                }
                break;
            case 13:
                foreach (GUITimeLeftReachGoal timeLeft in GUITimeLeftReachGoal)
                {
                    timeLeft.SetTimeLeft(BitConverter.ToSingle(data, 2));
                }
                break;
            case 14: receiveAllPoints(data); break;
            case 16:
                // Same five-byte layout as case 12, but each amount goes only to the
                // CreditsManager whose SplitscreenPlayerID equals the entry's id.
                for (int i = 2; i + 5 <= data.Length; i += 5)
                {
                    foreach (CreditsManager creditsManager in CreditsManager)
                    {
                        if (creditsManager.SplitscreenPlayerID == data[i])
                        {
                            creditsManager.SetTotalCredits(toIntBE(data, i + 1));
                        }
                    }
                }
                break;
            case 18:
                float timeLeftToNext = BitConverter.ToSingle(data, 2);
                // The same time value is used in two states. It goes to the podest in PODEST and
                // to the vote managers in MAP_VOTE, and is dropped in any other state.
                if (State == GameState.PODEST && PodestManager != null)
                {
                    PodestManager.ReceiveTimeTillMapChange(timeLeftToNext);
                }
                else if (State == GameState.MAP_VOTE)
                {
                    foreach (MapVoteManager mapVoteManager in MapVoteManager)
                    {
                        mapVoteManager.ReceivedTimeLeftToVote(timeLeftToNext);
                    }
                }
                break;
            case 19:
                List<int> mapOptions = new List<int>();
                // data[2] is the option count, then each option is a 4-byte int starting at offset
                // 3. With count 2 the ints sit at 3 and 7.
                for (int i = 0; i < data[2]; i++)
                {
                    mapOptions.Add(BitConverter.ToInt32(data, 3 + i * 4));
                }
                foreach (MapVoteManager mapVoteManager in MapVoteManager)
                {
                    // Each manager gets its own copy of the list, so one manager changing it
                    // cannot affect another.
                    mapVoteManager.ReceivedMapOptions(new List<int>(mapOptions));
                }
                break;
            case 20:
                List<byte> votes = new List<byte>();
                for (int i = 2; i < data.Length; i++)
                {
                    votes.Add(data[i]);
                }
                foreach (MapVoteManager mapVoteManager in MapVoteManager)
                {
                    mapVoteManager.ReceiveVotes(new List<byte>(votes));
                }
                break;
            case 21:
                // The count is in BitConverter's order at offset 2; destroyed instance ids follow
                // from offset 6 in 4-byte steps. The count is kept because case 22 compares
                // against it.
                obstaclesAmount = BitConverter.ToInt32(data, 2);
                List<int> destroyedInstIDs = new List<int>();
                for (int i = 6; i + 4 <= data.Length; i += 4)
                {
                    destroyedInstIDs.Add(BitConverter.ToInt32(data, i));
                }
                if (ObstaclesNetworkReceiver != null)
                {
                    ObstaclesNetworkReceiver.ReceiveObstaclesAmount(obstaclesAmount, destroyedInstIDs);
                }
                break;
            case 22:
                // A batch holding as many obstacles as the server counts is the complete set.
                ObstacleInfoContainer[] obstacles = readObstacles(data);
                if (ObstaclesNetworkReceiver != null)
                {
                    ObstaclesNetworkReceiver.ReceivedSomeObstacles(obstacles);
                    // obstaclesAmount is -1 until case 21 arrives, so no batch can count as
                    // complete before then. With a count of 0, an empty batch does.
                    if (obstacles.Length == obstaclesAmount)
                    {
                        ObstaclesNetworkReceiver.ReceivedAllObstacles(obstacles);
                    }
                }
                break;
            case 23:
                if (WeatherManager != null)
                {
                    WeatherManager.SetCurrentWeather(data[2], data[3]);
                }
                break;
            case 24: receiveObstaclePassthroughData(data); break;
            case 25:
                if (SkillsInstanceManager != null)
                {
                    // The five header bytes are dropped: 128, 25, sender, skill id, single shot.
                    // The rest is the payload SendSkillPassthroughData appended.
                    byte[] skillData = new byte[data.Length - 5];
                    Array.Copy(data, 5, skillData, 0, skillData.Length);
                    SkillsInstanceManager.ReceiveSkillPassthroughData(data[2], data[3], data[4], skillData);
                }
                break;
            case 26:
                if (BuildingManagerRemote != null)
                {
                    BuildingManagerRemote.ReceiveObstacles(readObstacles(data));
                }
                break;
            case 27:
                // The team count is set even when no pairs follow. Ids that are not in the current
                // player list are skipped.
                ServerInfo.AmountOfTeams = data[2];
                for (int i = 3; i + 1 < data.Length; i += 2)
                {
                    PlayerInfo player = GetPlayer(data[i]);
                    if (player != null)
                    {
                        player.team = data[i + 1];
                    }
                }
                break;
            case 28:
                // Each camera entry is 25 bytes: id, then position and rotation at +1 and +13. The
                // division drops a trailing incomplete entry.
                int camerasAmount = (data.Length - 2) / 25;
                byte[] cameraPlayerIDs = new byte[camerasAmount];
                Vector3[] cameraPositions = new Vector3[camerasAmount];
                Vector3[] cameraRotations = new Vector3[camerasAmount];
                for (int i = 0; i < camerasAmount; i++)
                {
                    cameraPlayerIDs[i] = data[2 + i * 25];
                    cameraPositions[i] = toVector3(data, 3 + i * 25);
                    cameraRotations[i] = toVector3(data, 15 + i * 25);
                }
                if (BuildingCameraIndicators != null)
                {
                    BuildingCameraIndicators.SetCameraPositions(cameraPlayerIDs, cameraPositions, cameraRotations);
                }
                break;
            case 29: receiveCustomSkinChunk(data); break;
            case 30:
                PlayerInfo skinPlayer = GetPlayer(data[2]);
                if (skinPlayer != null)
                {
                    // The meta length is a 4-byte int at offset 3, and the UTF-8 text starts at
                    // offset 7. Ids missing from the player list are ignored.
                    skinPlayer.customSkinMeta = Encoding.UTF8.GetString(data, 7, BitConverter.ToInt32(data, 3));
                }
                break;
            case 32:
                List<byte> cpPlayerIDs = new List<byte>();
                List<byte> cpIndices = new List<byte>();
                // Two-byte pairs of player id and checkpoint index, kept as parallel lists in the
                // order received.
                for (int i = 2; i + 1 < data.Length; i += 2)
                {
                    cpPlayerIDs.Add(data[i]);
                    cpIndices.Add(data[i + 1]);
                }
                if (PlayersManager != null)
                {
                    PlayersManager.ReceivedPlayerCPIndices(cpPlayerIDs, cpIndices);
                }
                break;
            case 33:
                List<byte> skillPlayerIDs = new List<byte>();
                List<byte> skills = new List<byte>();
                for (int i = 2; i + 1 < data.Length; i += 2)
                {
                    skillPlayerIDs.Add(data[i]);
                    skills.Add(data[i + 1]);
                }
                if (SkillsInstanceManager != null)
                {
                    SkillsInstanceManager.ReceiveSkillsList(skillPlayerIDs, skills);
                }
                break;
            case 34:
                foreach (TeamsVote teamsVote in TeamsVotes)
                {
                    // After the state byte, the next three bytes are passed on unchanged as the
                    // handler's remaining arguments.
                    teamsVote.StateReceived((TeamVoteState)data[2], data[3], data[4], data[5]);
                }
                break;
        }
    }

    /// <summary>
    /// 128,0 comes once for every local player in the connect packet, in its order.
    /// </summary>
    private void receiveConnected(byte id)
    {
        // Answers beyond the number of players in the connect packet are ignored, so a repeated
        // 128,0 cannot add an extra local player.
        if (localIDs.Count >= localPlayersAmount)
        {
            return;
        }
        if (localIDs.Count == 0)
        {
            // Only the first answer sets OwnID, which the single-player Send methods use as the
            // sender.
            OwnID = id;
        }
        localIDs.Add(id);
        if (SplitscreenManager != null)
        {
            // Each id reaches the splitscreen manager in the order the answers arrive, which is
            // the order of the connect packet.
            SplitscreenManager.SetSplitscreenPlayerID(id);
        }
    }

    /// <summary>
    /// 128,1,254: the whole list, per player its id, a 4-byte big-endian length and the additional
    /// bytes it connected with. Known players keep their record.
    /// </summary>
    private void receivePlayerlist(byte[] data)
    {
        List<PlayerInfo> players = new List<PlayerInfo>();
        // Entries start after 128, 1 and the third byte. Each entry needs at least 5 bytes (id
        // plus length) for the loop to go on.
        int i = 3;
        while (i + 5 <= data.Length)
        {
            // An existing PlayerInfo is reused and its fields overwritten. State kept only on the
            // client, such as isInGoal or a received custom skin, survives the new list.
            PlayerInfo player = GetPlayer(data[i]);
            if (player == null)
            {
                player = new PlayerInfo();
                player.id = data[i];
            }
            int length = toIntBE(data, i + 1);
            int start = i + 5;
            player.skin = BitConverter.ToInt32(data, start);
            player.horn = BitConverter.ToInt32(data, start + 4);
            player.cSteamID = BitConverter.ToUInt64(data, start + 8);
            player.playerLevel = data[start + 16];
            player.eloPoints = BitConverter.ToInt32(data, start + 17);
            player.IsHost = data[start + 21] == 1;
            // The name takes whatever follows the 22 fixed bytes: a length of 27 gives a 5-byte
            // name.
            player.playername = Encoding.UTF8.GetString(data, start + 22, length - 22);
            players.Add(player);
            // Moves to the next entry past the 5-byte header and the additional bytes. Players
            // missing from this packet are not in the new array.
            i = start + length;
        }
        Players = players.ToArray();
    }

    private void receiveState(GameState newState)
    {
        // A repeated state message does nothing, so handlers see each change only once.
        if (isMapEditor || newState == State)
        {
            return;
        }
        GameState oldState = State;
        State = newState;
        // The server clears its goal flags when the race starts.
        if (newState == GameState.GAME)
        {
            for (int i = 0; i < Players.Length; i++)
            {
                Players[i].isInGoal = false;
            }
        }
        if (GameStateChange != null)
        {
            // Every script gets the change, even when another one's handler throws.
            foreach (GameStateChangeEvent handler in GameStateChange.GetInvocationList())
            {
                try
                {
                    handler(newState, oldState);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// 128,6: map (big-endian), custom map, max players, round, rounds, skills, skill boxes,
    /// building time, credits per round, percentage for the goal timer, gravity, then the count and
    /// ids of the blocked obstacles.
    /// </summary>
    private void receiveServerInfo(byte[] data)
    {
        // The map id is big-endian. The ints at 19 and 23 use BitConverter's order, and the
        // blocked count at 32 is followed by one 4-byte id per blocked obstacle from offset 36.
        ServerInfo.CurrentMap = toIntBE(data, 2);
        ServerInfo.CurrentCustomMap = BitConverter.ToUInt64(data, 6);
        ServerInfo.MaxPlayers = data[14];
        ServerInfo.CurrentRound = data[15];
        ServerInfo.AmountRounds = data[16];
        ServerInfo.SkillsEnabled = data[17] == 1;
        ServerInfo.MarioKartEnabled = data[18] == 1;
        ServerInfo.BulidingTime = BitConverter.ToInt32(data, 19);
        ServerInfo.BuildingCreditsPerRound = BitConverter.ToInt32(data, 23);
        ServerInfo.PercentagesTimeLeft = data[27];
        // A new list each time, so obstacles blocked by earlier settings do not stay blocked.
        blockedObstacles = new List<int>();
        int blockedAmount = BitConverter.ToInt32(data, 32);
        for (int i = 0; i < blockedAmount; i++)
        {
            blockedObstacles.Add(BitConverter.ToInt32(data, 36 + i * 4));
        }
    }

    /// <summary>
    /// 128,10: per player in goal its id, a surrender flag and the race time.
    /// </summary>
    private void receivePlayersInGoal(byte[] data)
    {
        List<byte> playerIDs = new List<byte>();
        List<float> raceTimes = new List<float>();
        // Six-byte entries: id at +0, a byte at +1 that is skipped, and the race time as a float
        // at +2. Every listed player is marked as in the goal.
        for (int i = 2; i + 6 <= data.Length; i += 6)
        {
            playerIDs.Add(data[i]);
            raceTimes.Add(BitConverter.ToSingle(data, i + 2));
            PlayerInfo player = GetPlayer(data[i]);
            if (player != null)
            {
                player.isInGoal = true;
            }
        }
        // ReceiveRaceResult empties the lists it gets.
        foreach (RaceResult raceResult in RaceResult)
        {
            raceResult.ReceiveRaceResult(new List<byte>(playerIDs), new List<float>(raceTimes));
        }
    }

    /// <summary>
    /// 128,14: per player its id, the earlier points as (category, count) pairs closed by 254, then
    /// the new points closed by 255.
    /// </summary>
    private void receiveAllPoints(byte[] data)
    {
        List<PlayerPointsContainer> containers = new List<PlayerPointsContainer>();
        int i = 2;
        // Entries continue until the packet ends. Each entry is the id, then a 254-terminated run
        // of pairs, then a 255-terminated run.
        while (i < data.Length)
        {
            PlayerPointsContainer container = new PlayerPointsContainer();
            container.playerID = data[i];
            i++;
            container.oldPoints = readPoints(data, ref i, 254);
            container.newPoints = readPoints(data, ref i, 255);
            containers.Add(container);
        }
        foreach (PointsScreenManager pointsScreenManager in PointsScreenManager)
        {
            // Every screen gets the same array of containers.
            pointsScreenManager.AnimatePoints(containers.ToArray());
        }
    }

    private static int[] readPoints(byte[] data, ref int i, byte end)
    {
        List<int> points = new List<int>();
        // Each pair adds its first byte as many times as its second byte says. Bytes 3, 2, 7, 1,
        // 254 give [3, 3, 7] and leave i just past the 254.
        while (data[i] != end)
        {
            for (int n = 0; n < data[i + 1]; n++)
            {
                points.Add(data[i]);
            }
            i += 2;
        }
        // Steps over the end marker, so the next read starts at the following field.
        i++;
        return points.ToArray();
    }

    /// <summary>
    /// Obstacle id, instance id and length (big-endian), then the serialized bytes, per obstacle.
    /// </summary>
    private static ObstacleInfoContainer[] readObstacles(byte[] data)
    {
        List<ObstacleInfoContainer> obstacles = new List<ObstacleInfoContainer>();
        int i = 2;
        // A 12-byte header is needed to read an entry. Cases 22 and 26 both use this layout,
        // starting right after 128 and the message byte.
        while (i + 12 <= data.Length)
        {
            ObstacleInfoContainer obstacle = new ObstacleInfoContainer();
            obstacle.obstacleID = toIntBE(data, i);
            obstacle.instanceID = toIntBE(data, i + 4);
            obstacle.serializedBytes = new byte[toIntBE(data, i + 8)];
            Array.Copy(data, i + 12, obstacle.serializedBytes, 0, obstacle.serializedBytes.Length);
            obstacles.Add(obstacle);
            // Next entry: 12 header bytes plus the serialized length.
            i += 12 + obstacle.serializedBytes.Length;
        }
        return obstacles.ToArray();
    }

    /// <summary>
    /// 128,24: sender, instance id (big-endian) of a built or map obstacle, then its data.
    /// </summary>
    private void receiveObstaclePassthroughData(byte[] data)
    {
        if (ObstaclesNetworkReceiver == null)
        {
            return;
        }
        // The instance id sits after 128, 24 and the sender byte. The payload starts at offset 7.
        int instanceID = toIntBE(data, 3);
        byte[] obstacleData = new byte[data.Length - 7];
        Array.Copy(data, 7, obstacleData, 0, obstacleData.Length);
        // Built obstacles and map obstacles are searched together. Every non-null obstacle with a
        // matching instance id gets the data.
        List<Obstacle> obstacles = new List<Obstacle>(ObstaclesNetworkReceiver.Obstacles);
        obstacles.AddRange(ObstaclesNetworkReceiver.MapObstacles);
        foreach (Obstacle obstacle in obstacles)
        {
            if (obstacle != null && obstacle.InstanceID == instanceID)
            {
                obstacle.ReceivePassthroughData(obstacleData);
            }
        }
    }

    /// <summary>
    /// 128,29: id, PNG length, chunk offset, chunk. Chunks are sent in order and then start over,
    /// so a lost chunk waits for the next round; the skin counts once the last chunk is in.
    /// </summary>
    private void receiveCustomSkinChunk(byte[] data)
    {
        // Once a player's skin is complete, later rounds of chunks for that player are ignored.
        byte id = data[2];
        PlayerInfo player = GetPlayer(id);
        if (player == null || player.CustomSkinCompletelyReceived)
        {
            return;
        }
        int length = BitConverter.ToInt32(data, 3);
        int index = BitConverter.ToInt32(data, 7);
        // A chunk at offset 0 always starts a fresh buffer of the announced length, dropping any
        // partial one.
        if (index == 0)
        {
            customSkinBuffers[id] = new byte[length];
            customSkinNextIndex[id] = 0;
        }
        // A chunk is kept only if a buffer exists and the chunk continues exactly where the last
        // one ended with the same total length. Example: length 2500 in 1000-byte chunks; if the
        // chunk at 1000 is lost, the chunk at 2000 is dropped, and the skin waits for the next
        // chunk at offset 0.
        if (!customSkinBuffers.ContainsKey(id) || customSkinNextIndex[id] != index || customSkinBuffers[id].Length != length)
        {
            return;
        }
        int chunkLength = data.Length - 11;
        Array.Copy(data, 11, customSkinBuffers[id], index, chunkLength);
        customSkinNextIndex[id] = index + chunkLength;
        // In the 2500 example, the chunk at 2000 carries 500 bytes, and 2000 + 500 reaches the
        // length, so the skin is complete.
        if (index + chunkLength >= length)
        {
            player.customSkinPngBytes = customSkinBuffers[id];
            player.CustomSkinCompletelyReceived = true;
            customSkinBuffers.Remove(id);
        }
    }

    #endregion
}
