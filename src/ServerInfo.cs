/// <summary>
/// Static, process-wide match and lobby settings that any code can read or overwrite. They cover
/// the current map and custom map, player, round and team counts, and flags for tutorial and
/// challenge starts. They also hold forced round, map and game-mode values, feature toggles, host
/// status, and building credit and time settings. Defaults such as -1 for CurrentMap, 5 forced
/// rounds and 50 for PercentagesTimeLeft apply until something assigns them.
/// </summary>
public class ServerInfo
{
    public static int CurrentMap { get; set; } = -1;
    public static ulong CurrentCustomMap { get; set; } = 0;

    public static byte MaxPlayers { get; set; } = 0;

    public static bool PreInfoIsTutorial { get; set; } = false;
    public static bool PreInfosIsChallenge { get; set; } = false;

    public static bool ImitServerDontSetMap { get; set; } = false;

    public static byte CurrentRound { get; set; } = 0;
    public static byte AmountRounds { get; set; } = 0;
    public static int WhitnessedRounds { get; set; } = 0;
    public static int AmountOfTeams { get; set; } = 0;


    public static byte ForceAmountOfRounds { get; set; } = 5;
    public static int ForceMap { get; set; } = 0;

    public static bool SkillsEnabled { get; set; }
    public static bool MarioKartEnabled { get; set; }

    public static byte ForceGamemodeTeamrace { get; set; }
    public static byte ForceGamemodeSkills { get; set; }
    public static byte ForceGamemodeRapid { get; set; }
    public static byte ForceGamemodeSkillboxes { get; set; }
    public static bool AllowedToForceGamemode { get; set; }

    public static bool WasSelfLobbyHost { get; set; } = false;

    public static int BuildingCreditsPerRound { get; set; } = 0;
    public static int BulidingTime { get; set; } = 0;
    public static byte PercentagesTimeLeft { get; set; } = 50;
}
