/*
 * Tracks one invited Steam player and a countdown that starts at 3. Tick lowers it by the amount
 * given, it ends at zero or below, and RefreshCooldown restarts it.
 */
using Steamworks;

public class MatchmakingPlayerInvited
{
    private CSteamID playerSteamID;
    private float cooldownLeft;

    public MatchmakingPlayerInvited(CSteamID steamID)
    {
        this.playerSteamID = steamID;
        this.cooldownLeft = 3f;
    }

    public bool IsPlayer(CSteamID steamID)
    {
        // Matches on the raw 64-bit ID value alone.
        return playerSteamID.m_SteamID == steamID.m_SteamID;
    }

    public void Tick(float time)
    {
        cooldownLeft -= time;
    }

    public bool IsCooldownOver
    {
        get
        {
            return cooldownLeft <= 0;
        }
    }

    public void RefreshCooldown()
    {
        cooldownLeft = 3f;
    }
}
