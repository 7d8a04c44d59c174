// Stand-in for the Steamworks.NET client interfaces the Steam services code calls (SteamUserStats,
// SteamUser, SteamFriends, SteamUtils, SteamUGC). No network: stats, achievements and leaderboards
// are kept for the run, with the local user as the only player; the subscribed workshop items are
// the sub-folders of the folder named by the environment variable STEAM_WORKSHOP_PATH.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private class Leaderboard
        {
            public string Name;
            public ELeaderboardSortMethod SortMethod;
            public readonly Dictionary<CSteamID, int> Scores = new Dictionary<CSteamID, int>();

            /// <summary>
            /// The entries best first, ranked from 1.
            /// </summary>
            public List<LeaderboardEntry_t> Ranked()
            {
                IEnumerable<KeyValuePair<CSteamID, int>> sorted = SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending
                    ? Scores.OrderByDescending(s => s.Value) : Scores.OrderBy(s => s.Value);
                return sorted.Select((s, i) => new LeaderboardEntry_t { m_steamIDUser = s.Key, m_nScore = s.Value, m_nGlobalRank = i + 1 }).ToList();
            }
        }

        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        private static readonly List<Leaderboard> leaderboards = new List<Leaderboard>();
        private static readonly List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

        static SteamUserStats()
        {
            UnityEngine.EngineLoop.OnReset += delegate
            {
                stats.Clear();
                achievements.Clear();
                leaderboards.Clear();
                downloads.Clear();
            };
        }

        /// <summary>
        /// Answers through Callback&lt;UserStatsReceived_t&gt;.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            SteamAPI.Broadcast(new UserStatsReceived_t { m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID()), m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// False for a stat never set in this run.
        /// </summary>
        public static bool GetStat(string pchName, out int pData)
        {
            return stats.TryGetValue(pchName, out pData);
        }

        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        /// <summary>
        /// False for an achievement never set in this run.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            return achievements.TryGetValue(pchName, out pbAchieved);
        }

        public static bool SetAchievement(string pchName)
        {
            achievements[pchName] = true;
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            int index = leaderboards.FindIndex(l => l.Name == pchLeaderboardName);
            if (index < 0)
            {
                leaderboards.Add(new Leaderboard { Name = pchLeaderboardName, SortMethod = eLeaderboardSortMethod });
                index = leaderboards.Count - 1;
            }
            return SteamAPI.Answer(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t(index), m_bLeaderboardFound = 1 });
        }

        /// <summary>
        /// Keeps the user's better score by the board's sort method; answers with the user's rank.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Leaderboard board = leaderboards[hSteamLeaderboard.value];
            CSteamID me = SteamUser.GetSteamID();
            int old;
            bool descending = board.SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending;
            if (!board.Scores.TryGetValue(me, out old) || (descending ? nScore > old : nScore < old))
            {
                board.Scores[me] = nScore;
            }
            int rank = board.Ranked().First(e => e.m_steamIDUser == me).m_nGlobalRank;
            return SteamAPI.Answer(new LeaderboardScoreUploaded_t { m_bSuccess = 1, m_nGlobalRankNew = rank });
        }

        /// <summary>
        /// Around the user: the ranks from the user's rank + nRangeStart to + nRangeEnd (none when the
        /// user has no score). Friends: the entries of the user (the only friend known).
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            List<LeaderboardEntry_t> ranked = leaderboards[hSteamLeaderboard.value].Ranked();
            CSteamID me = SteamUser.GetSteamID();
            LeaderboardEntry_t[] entries;
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
            {
                entries = ranked.Where(e => e.m_steamIDUser == me).ToArray();
            }
            else
            {
                int myRank = ranked.Where(e => e.m_steamIDUser == me).Select(e => e.m_nGlobalRank).FirstOrDefault();
                entries = myRank == 0 ? new LeaderboardEntry_t[0]
                    : ranked.Where(e => e.m_nGlobalRank >= myRank + nRangeStart && e.m_nGlobalRank <= myRank + nRangeEnd).ToArray();
            }
            downloads.Add(entries);
            return SteamAPI.Answer(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(downloads.Count - 1), m_cEntryCount = entries.Length });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries = downloads[hSteamLeaderboardEntries.value];
            bool found = index >= 0 && index < entries.Length;
            pLeaderboardEntry = found ? entries[index] : default(LeaderboardEntry_t);
            return found;
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            return leaderboards[hSteamLeaderboard.value].Scores.Count;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(76561197960265729UL);
        }
    }

    public static class SteamFriends
    {
        /// <summary>
        /// The user's name is the name of the account running the program.
        /// </summary>
        public static string GetPersonaName()
        {
            return Environment.UserName;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            return steamIDFriend == SteamUser.GetSteamID() ? GetPersonaName() : string.Empty;
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            return new AppId_t(1);
        }
    }

    public static class SteamUGC
    {
        /// <summary>
        /// The sub-folders of STEAM_WORKSHOP_PATH in name order; item ids are their positions from 1.
        /// </summary>
        private static string[] Folders()
        {
            string path = Environment.GetEnvironmentVariable("STEAM_WORKSHOP_PATH");
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return new string[0];
            }
            string[] folders = Directory.GetDirectories(path);
            Array.Sort(folders, StringComparer.Ordinal);
            return folders;
        }

        private static string Folder(PublishedFileId_t nPublishedFileID)
        {
            string[] folders = Folders();
            int index = nPublishedFileID.value - 1;
            return index >= 0 && index < folders.Length ? folders[index] : null;
        }

        public static uint GetNumSubscribedItems()
        {
            return (uint)Folders().Length;
        }

        public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries)
        {
            uint count = Math.Min(cMaxEntries, Math.Min((uint)pvecPublishedFileID.Length, GetNumSubscribedItems()));
            for (int i = 0; i < count; i++)
            {
                pvecPublishedFileID[i] = new PublishedFileId_t(i + 1);
            }
            return count;
        }

        /// <summary>
        /// The item's folder, cut to fit cchFolderSize characters with room for the terminator, and
        /// the size of its files.
        /// </summary>
        public static bool GetItemInstallInfo(PublishedFileId_t nPublishedFileID, out ulong punSizeOnDisk, out string pchFolder, uint cchFolderSize, out bool pbLegacyItem)
        {
            pchFolder = Folder(nPublishedFileID);
            pbLegacyItem = false;
            punSizeOnDisk = 0;
            if (pchFolder == null)
            {
                return false;
            }
            foreach (FileInfo file in new DirectoryInfo(pchFolder).EnumerateFiles("*", SearchOption.AllDirectories))
            {
                punSizeOnDisk += (ulong)file.Length;
            }
            if (pchFolder.Length >= cchFolderSize)
            {
                pchFolder = pchFolder.Substring(0, (int)Math.Max(cchFolderSize, 1) - 1);
            }
            return true;
        }

        /// <summary>
        /// Installed items are up to date and not downloading.
        /// </summary>
        public static bool GetItemUpdateInfo(PublishedFileId_t nPublishedFileID, out bool pbNeedsUpdate, out bool pbIsDownloading, out ulong punBytesDownloaded, out ulong punBytesTotal)
        {
            pbNeedsUpdate = false;
            pbIsDownloading = false;
            punBytesDownloaded = 0;
            punBytesTotal = 0;
            return Folder(nPublishedFileID) != null;
        }
    }
}
