// Stand-in for the handle and id value types of the Steam client library's C# binding
// (Steamworks.CSteamID, SteamAPICall_t, AppId_t, PublishedFileId_t, UGCUpdateHandle_t,
// SteamItemDef_t, SteamItemInstanceID_t, SteamInventoryResult_t, SteamItemDetails_t,
// SteamLeaderboard_t, SteamLeaderboardEntries_t, LeaderboardEntry_t), with the members the
// scripts use.
namespace Steamworks
{
    /// <summary>
    /// A Steam user id.
    /// </summary>
    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && this == (CSteamID)other;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    /// <summary>
    /// Handle of an API call whose result comes later through a CallResult.
    /// </summary>
    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    /// <summary>
    /// Id of a workshop item.
    /// </summary>
    public struct PublishedFileId_t
    {
        public ulong m_PublishedFileId;

        public PublishedFileId_t(ulong value)
        {
            m_PublishedFileId = value;
        }
    }

    /// <summary>
    /// Handle of a workshop item update between StartItemUpdate and SubmitItemUpdate.
    /// </summary>
    public struct UGCUpdateHandle_t
    {
        public ulong m_UGCUpdateHandle;

        public UGCUpdateHandle_t(ulong value)
        {
            m_UGCUpdateHandle = value;
        }
    }

    /// <summary>
    /// Id of an inventory item definition (what kind of item).
    /// </summary>
    public struct SteamItemDef_t
    {
        public int m_SteamItemDef;

        public SteamItemDef_t(int value)
        {
            m_SteamItemDef = value;
        }

        public static explicit operator SteamItemDef_t(int value)
        {
            return new SteamItemDef_t(value);
        }

        public static explicit operator int(SteamItemDef_t that)
        {
            return that.m_SteamItemDef;
        }

        public static bool operator ==(SteamItemDef_t x, SteamItemDef_t y)
        {
            return x.m_SteamItemDef == y.m_SteamItemDef;
        }

        public static bool operator !=(SteamItemDef_t x, SteamItemDef_t y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is SteamItemDef_t && this == (SteamItemDef_t)other;
        }

        public override int GetHashCode()
        {
            return m_SteamItemDef.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamItemDef.ToString();
        }
    }

    /// <summary>
    /// Id of one item instance in a user's inventory.
    /// </summary>
    public struct SteamItemInstanceID_t
    {
        public ulong m_SteamItemInstanceID;

        public SteamItemInstanceID_t(ulong value)
        {
            m_SteamItemInstanceID = value;
        }

        public static explicit operator SteamItemInstanceID_t(ulong value)
        {
            return new SteamItemInstanceID_t(value);
        }

        public override string ToString()
        {
            return m_SteamItemInstanceID.ToString();
        }
    }

    /// <summary>
    /// Handle of an inventory query result; Invalid is no result.
    /// </summary>
    public struct SteamInventoryResult_t
    {
        public static readonly SteamInventoryResult_t Invalid = new SteamInventoryResult_t(-1);

        public int m_SteamInventoryResult;

        public SteamInventoryResult_t(int value)
        {
            m_SteamInventoryResult = value;
        }

        public static bool operator ==(SteamInventoryResult_t x, SteamInventoryResult_t y)
        {
            return x.m_SteamInventoryResult == y.m_SteamInventoryResult;
        }

        public static bool operator !=(SteamInventoryResult_t x, SteamInventoryResult_t y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is SteamInventoryResult_t && this == (SteamInventoryResult_t)other;
        }

        public override int GetHashCode()
        {
            return m_SteamInventoryResult.GetHashCode();
        }
    }

    /// <summary>
    /// One item stack as listed in an inventory result.
    /// </summary>
    public struct SteamItemDetails_t
    {
        public SteamItemInstanceID_t m_itemId;
        public SteamItemDef_t m_iDefinition;
        public ushort m_unQuantity;
        public ushort m_unFlags;
    }

    /// <summary>
    /// Handle of a leaderboard; 0 is none.
    /// </summary>
    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }
    }

    /// <summary>
    /// Handle of a downloaded set of leaderboard entries.
    /// </summary>
    public struct SteamLeaderboardEntries_t
    {
        public ulong m_SteamLeaderboardEntries;

        public SteamLeaderboardEntries_t(ulong value)
        {
            m_SteamLeaderboardEntries = value;
        }
    }

    /// <summary>
    /// One downloaded leaderboard entry.
    /// </summary>
    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }
}
