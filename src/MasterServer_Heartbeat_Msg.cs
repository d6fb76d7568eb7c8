/// <summary>
/// Bytes of the messages the matchmaking server sends to MatchmakingLobby: every message starts
/// with <see cref="id"/> (128, as the game server's messages to clients do), its second byte is
/// the kind.
/// </summary>
public enum MasterServer_Heartbeat_Msg : byte
{
    /// <summary>
    /// First byte of every message from the matchmaking server.
    /// </summary>
    id = 128,

    lobby_info = 0,
    found_game_server = 1,
    gameserver_status = 2,
    gamemode_switch = 3,
    serverbrowser_data = 4,
}
