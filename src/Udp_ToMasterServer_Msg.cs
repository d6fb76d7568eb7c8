/// <summary>
/// Bytes of the messages MatchmakingLobby sends to the matchmaking server: every message starts
/// with <see cref="id"/>, its second byte is the kind.
/// </summary>
public enum Udp_ToMasterServer_Msg : byte
{
    /// <summary>
    /// First byte of every message to the matchmaking server.
    /// </summary>
    id = 0,

    queue_solo = 1,
    start_queueing = 2,
    stop_queueing = 3,
    create_lobby = 4,
    join_lobby = 5,
    leave_lobby = 6,
    lobby_watchdog = 7,
    gamemode_switch = 8,
}
