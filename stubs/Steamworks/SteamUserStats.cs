// Stands in for Steamworks.NET's SteamUserStats: the local user's stats and achievements, and leaderboards ranked by score, kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private sealed class Stat
        {
            public bool IsFloat;
            public int IntValue;
            public float FloatValue;
        }

        private sealed class Leaderboard
        {
            public string Name;
            public readonly List<LeaderboardEntry_t> Entries = new List<LeaderboardEntry_t>();
        }

        // What Steam's servers hold (written by StoreStats) and the session's copy (loaded by RequestCurrentStats).
        private static readonly Dictionary<string, Stat> storedStats = new Dictionary<string, Stat>();
        private static readonly HashSet<string> storedAchievements = new HashSet<string>();
        private static readonly Dictionary<string, Stat> stats = new Dictionary<string, Stat>();
        private static readonly HashSet<string> achievements = new HashSet<string>();
        private static bool statsLoaded;

        private static readonly List<Leaderboard> leaderboards = new List<Leaderboard>();
        private static readonly Dictionary<ulong, LeaderboardEntry_t[]> downloads = new Dictionary<ulong, LeaderboardEntry_t[]>();
        private static ulong lastDownload;

        // Loads the stored stats into the session once; asking again while loaded keeps the session's changes.
        public static bool RequestCurrentStats()
        {
            SteamAPI.EnsureInitialized();
            CallbackDispatcher.PostCallback(() =>
            {
                if (!statsLoaded)
                {
                    Copy(storedStats, storedAchievements, stats, achievements);
                    statsLoaded = true;
                }
                return new UserStatsReceived_t { m_nGameID = GameId(), m_eResult = EResult.k_EResultOK };
            });
            return true;
        }

        // A stat the user never set reads as zero; a stat keeps the type it was first set with.
        public static bool GetStat(string pchName, out int pData)
        {
            SteamAPI.EnsureInitialized();
            Stat stat = Read(pchName);
            pData = stat != null && !stat.IsFloat ? stat.IntValue : 0;
            // Any name is accepted here: once stats are loaded, a stat that was never set gives 0
            // and true. Steam returns false for a stat that is not defined for the app.
            return statsLoaded && pchName != null && (stat == null || !stat.IsFloat);
        }

        public static bool GetStat(string pchName, out float pData)
        {
            SteamAPI.EnsureInitialized();
            Stat stat = Read(pchName);
            pData = stat != null && stat.IsFloat ? stat.FloatValue : 0f;
            return statsLoaded && pchName != null && (stat == null || stat.IsFloat);
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamAPI.EnsureInitialized();
            // Write creates a stat of any name the first time it is set, so SetStat never fails
            // here for an unknown name. Steam returns false for a stat that is not defined for the
            // app.
            Stat stat = Write(pchName, false);
            if (stat == null)
            {
                return false;
            }
            stat.IntValue = nData;
            return true;
        }

        public static bool SetStat(string pchName, float fData)
        {
            SteamAPI.EnsureInitialized();
            Stat stat = Write(pchName, true);
            if (stat == null)
            {
                return false;
            }
            stat.FloatValue = fData;
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamAPI.EnsureInitialized();
            if (!statsLoaded || pchName == null)
            {
                return false;
            }
            // Any name is added here, whereas Steam returns false for an achievement that is not
            // defined for the app.
            achievements.Add(pchName);
            return true;
        }

        // Sends the session's stats to the store: UserStatsStored_t follows, and UserAchievementStored_t for each newly unlocked achievement.
        public static bool StoreStats()
        {
            SteamAPI.EnsureInitialized();
            if (!statsLoaded)
            {
                return false;
            }
            ulong gameId = GameId();
            List<string> unlocked = new List<string>();
            foreach (string name in achievements)
            {
                if (!storedAchievements.Contains(name))
                {
                    unlocked.Add(name);
                }
            }
            Copy(stats, achievements, storedStats, storedAchievements);
            CallbackDispatcher.PostCallback(() => new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
            foreach (string name in unlocked)
            {
                CallbackDispatcher.PostCallback(() => new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = name });
            }
            return true;
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            SteamAPI.EnsureInitialized();
            return CallbackDispatcher.PostCallResult(() =>
            {
                // The only boards that exist are the ones SetLeaderboardScoreForTest made. A
                // board's handle is its position in the list plus one, so 0 means not found.
                int index = leaderboards.FindIndex(board => board.Name == pchLeaderboardName);
                return new LeaderboardFindResult_t
                {
                    m_hSteamLeaderboard = new SteamLeaderboard_t(index < 0 ? 0 : (ulong)index + 1),
                    m_bLeaderboardFound = (byte)(index < 0 ? 0 : 1)
                };
            });
        }

        // Global takes ranks nRangeStart..nRangeEnd; GlobalAroundUser takes the ranks offset from the user's, the window slid to stay inside the board.
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            SteamAPI.EnsureInitialized();
            return CallbackDispatcher.PostCallResult(() =>
            {
                Leaderboard board = Board(hSteamLeaderboard);
                List<LeaderboardEntry_t> all = board != null ? board.Entries : new List<LeaderboardEntry_t>();
                int first = 0;
                // With first at 0 and last at -1, every other request type, such as Friends, gets
                // no entries in this stub, where Steam would return the friends' scores.
                int last = -1;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal)
                {
                    first = System.Math.Max(nRangeStart, 1) - 1;
                    last = System.Math.Min(nRangeEnd, all.Count) - 1;
                }
                else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    int user = all.FindIndex(entry => entry.m_steamIDUser == SteamUser.LocalId);
                    if (user >= 0 && nRangeEnd >= nRangeStart)
                    {
                        first = user + nRangeStart;
                        last = user + nRangeEnd;
                        int shift = first < 0 ? -first : (last >= all.Count ? all.Count - 1 - last : 0);
                        first = System.Math.Max(first + shift, 0);
                        last = System.Math.Min(last + shift, all.Count - 1);
                    }
                }
                List<LeaderboardEntry_t> taken = new List<LeaderboardEntry_t>();
                for (int i = first; i <= last; i++)
                {
                    taken.Add(all[i]);
                }
                ulong handle = ++lastDownload;
                downloads[handle] = taken.ToArray();
                return new LeaderboardScoresDownloaded_t
                {
                    m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle),
                    m_cEntryCount = taken.Count
                };
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            SteamAPI.EnsureInitialized();
            LeaderboardEntry_t[] entries;
            if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) || index < 0 || index >= entries.Length)
            {
                pLeaderboardEntry = default(LeaderboardEntry_t);
                return false;
            }
            // pDetails and cDetailsMax are ignored and no details are written, unlike Steam, which
            // copies up to cDetailsMax detail values of the entry into pDetails.
            pLeaderboardEntry = entries[index];
            return true;
        }

        // For tests only (the game never uploads a score): sets the user's score on the named board, creating it, and ranks the board by score, highest first; equal scores keep the order they were set in.
        public static void SetLeaderboardScoreForTest(string leaderboardName, CSteamID user, int score)
        {
            Leaderboard board = leaderboards.Find(b => b.Name == leaderboardName);
            if (board == null)
            {
                board = new Leaderboard { Name = leaderboardName };
                leaderboards.Add(board);
            }
            board.Entries.RemoveAll(entry => entry.m_steamIDUser == user);
            int position = 0;
            while (position < board.Entries.Count && board.Entries[position].m_nScore >= score)
            {
                position++;
            }
            board.Entries.Insert(position, new LeaderboardEntry_t { m_steamIDUser = user, m_nScore = score });
            for (int i = 0; i < board.Entries.Count; i++)
            {
                LeaderboardEntry_t entry = board.Entries[i];
                entry.m_nGlobalRank = i + 1;
                board.Entries[i] = entry;
            }
        }

        // The session ends: what was not stored is lost.
        internal static void Unload()
        {
            stats.Clear();
            achievements.Clear();
            statsLoaded = false;
        }

        internal static void Reset()
        {
            Unload();
            storedStats.Clear();
            storedAchievements.Clear();
            leaderboards.Clear();
            downloads.Clear();
            lastDownload = 0;
        }

        private static ulong GameId()
        {
            return (ulong)new CGameID(SteamUtils.GetAppID());
        }

        private static Stat Read(string name)
        {
            Stat stat;
            return statsLoaded && name != null && stats.TryGetValue(name, out stat) ? stat : null;
        }

        private static Stat Write(string name, bool isFloat)
        {
            if (!statsLoaded || name == null)
            {
                return null;
            }
            Stat stat;
            if (!stats.TryGetValue(name, out stat))
            {
                stat = new Stat { IsFloat = isFloat };
                stats[name] = stat;
            }
            return stat.IsFloat == isFloat ? stat : null;
        }

        private static Leaderboard Board(SteamLeaderboard_t handle)
        {
            ulong index = handle.m_SteamLeaderboard;
            return index >= 1 && index <= (ulong)leaderboards.Count ? leaderboards[(int)(index - 1)] : null;
        }

        private static void Copy(Dictionary<string, Stat> fromStats, HashSet<string> fromAchievements, Dictionary<string, Stat> toStats, HashSet<string> toAchievements)
        {
            toStats.Clear();
            foreach (KeyValuePair<string, Stat> pair in fromStats)
            {
                toStats[pair.Key] = new Stat { IsFloat = pair.Value.IsFloat, IntValue = pair.Value.IntValue, FloatValue = pair.Value.FloatValue };
            }
            toAchievements.Clear();
            toAchievements.UnionWith(fromAchievements);
        }
    }
}
