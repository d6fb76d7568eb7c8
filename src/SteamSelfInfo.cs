/*
 * Reports the local user's Steam ID and persona name. When Steam is not initialised, it falls back
 * to 0 and a locally stored name.
 */
using Steamworks;

public class SteamSelfInfo
{
    private static ulong cachedSteamID = 0;
    public static ulong SelfSteamID
    {
        get
        {
            ulong result = 0;
            if (SteamManager.Initialized)
            {
                result = SteamUser.GetSteamID().m_SteamID;
            }
            return result;
        }
    }

    private static string selfName = "NoName";
    /// <summary>
    /// Setting the name only changes the fallback; while Steam is initialised, the persona name is
    /// always returned.
    /// </summary>
    public static string SelfName
    {
        get
        {
            string result = selfName;
            if (SteamManager.Initialized)
            {
                result = SteamFriends.GetPersonaName();
            }
            return result;
        }
        set
        {
            selfName = value;
        }
    }
}
