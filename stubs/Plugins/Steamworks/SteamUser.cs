// Stand-in for Steamworks.NET, not the library: the local user and app, and their stats and
// achievements, kept in memory for the run (RequestCurrentStats and StoreStats answer through
// the UserStatsReceived_t and UserStatsStored_t callbacks at the next RunCallbacks).
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUtils
    {
        /// <summary>The stand-in's app id.</summary>
        public static AppId_t GetAppID() { return new AppId_t(480); }
    }

    public static class SteamUser
    {
        /// <summary>The one local user.</summary>
        public static CSteamID GetSteamID() { return new CSteamID(76561197960265729UL); }
    }

    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> _intStats = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> _floatStats = new Dictionary<string, float>();
        private static readonly HashSet<string> _achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            Dispatcher.Broadcast(new UserStatsReceived_t
            {
                m_nGameID = (uint)SteamUtils.GetAppID(),
                m_eResult = EResult.k_EResultOK,
                m_steamIDUser = SteamUser.GetSteamID()
            });
            return true;
        }

        /// <summary>There is no stats schema: a stat never set reads 0.</summary>
        public static bool GetStat(string pchName, out int pData)
        {
            _intStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool GetStat(string pchName, out float pData)
        {
            _floatStats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) { _intStats[pchName] = nData; return true; }
        public static bool SetStat(string pchName, float fData) { _floatStats[pchName] = fData; return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = _achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName) { _achieved.Add(pchName); return true; }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            _intStats.Clear();
            _floatStats.Clear();
            if (bAchievementsToo) _achieved.Clear();
            return true;
        }

        public static bool StoreStats()
        {
            Dispatcher.Broadcast(new UserStatsStored_t { m_nGameID = (uint)SteamUtils.GetAppID(), m_eResult = EResult.k_EResultOK });
            return true;
        }
    }
}
