// Stand-in for the Steamworks.NET handle, id, result and enum types that the Steam services code
// uses.
namespace Steamworks
{
    public struct AppId_t
    {
        internal readonly uint value;

        internal AppId_t(uint value)
        {
            this.value = value;
        }
    }

    public struct CGameID
    {
        private readonly ulong value;

        public CGameID(AppId_t nAppID)
        {
            value = nAppID.value;
        }

        public static explicit operator ulong(CGameID gameID)
        {
            return gameID.value;
        }
    }

    public struct CSteamID
    {
        internal readonly ulong value;

        internal CSteamID(ulong value)
        {
            this.value = value;
        }

        public static bool operator ==(CSteamID a, CSteamID b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(CSteamID a, CSteamID b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && this == (CSteamID)other;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }

    public struct SteamAPICall_t
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

        internal readonly ulong value;

        internal SteamAPICall_t(ulong value)
        {
            this.value = value;
        }

        public static bool operator ==(SteamAPICall_t a, SteamAPICall_t b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(SteamAPICall_t a, SteamAPICall_t b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is SteamAPICall_t && this == (SteamAPICall_t)other;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }

    public struct SteamLeaderboard_t
    {
        /// <summary>
        /// The handle is an int in this stub, while Steamworks.NET wraps a ulong.
        /// </summary>
        internal readonly int value;

        internal SteamLeaderboard_t(int value)
        {
            this.value = value;
        }
    }

    public struct SteamLeaderboardEntries_t
    {
        internal readonly int value;

        internal SteamLeaderboardEntries_t(int value)
        {
            this.value = value;
        }
    }

    public struct PublishedFileId_t
    {
        internal readonly int value;

        internal PublishedFileId_t(int value)
        {
            this.value = value;
        }
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public int m_nGlobalRankNew;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public enum EResult
    {
        /// <summary>
        /// k_EResultOK is 0 in this stub, so a default EResult reads as OK, while in Steamworks.NET
        /// it is 1.
        /// </summary>
        k_EResultOK
    }

    public enum ELeaderboardDataRequest
    {
        /// <summary>
        /// These members are 0 and 1 here; in Steamworks.NET Global comes first, so
        /// GlobalAroundUser is 1 and Friends is 2.
        /// </summary>
        k_ELeaderboardDataRequestGlobalAroundUser,
        k_ELeaderboardDataRequestFriends
    }

    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodDescending
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeTimeMilliSeconds
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest
    }
}
