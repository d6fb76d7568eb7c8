using UnityEngine;

/// <summary>
/// The client's record of one connected player, filled by Network from the server's player list,
/// team list, goal list and custom skin messages.
/// </summary>
public class PlayerInfo
{
    public byte id;
    public string playername = "";
    /// <summary>
    /// Index into Skins.Inst.skins; negative values are custom skins.
    /// </summary>
    public int skin;
    public int horn;
    public byte team;
    public ulong cSteamID;
    public byte playerLevel;
    public int eloPoints;
    public bool IsHost;

    public bool isMuted;
    public bool isInGoal;

    public byte[] customSkinPngBytes;
    public string customSkinMeta;
    public bool CustomSkinCompletelyReceived;
    public Color customSkinMainColor = Color.white;

    /// <summary>
    /// The colour of a preset skin, or the main colour of a custom one.
    /// </summary>
    public Color GetSkinColor()
    {
        if (skin >= 0)
        {
            return Skins.Inst.skins[skin].skinColor;
        }
        return customSkinMainColor;
    }
}
