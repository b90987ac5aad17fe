// Stand-in for Steamworks.NET, not the library: the local user and app, and their stats and
// achievements, kept as Steam keeps them for the user between starts: StoreStats writes them to
// steam/stats.json under UnityEngine.Application.persistentDataPath, SteamAPI.Init reads them
// (RequestCurrentStats and StoreStats answer through the UserStatsReceived_t and
// UserStatsStored_t callbacks at the next RunCallbacks).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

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
        private class Kept
        {
            public Dictionary<string, int> Stats = new Dictionary<string, int>();
            public HashSet<string> Achieved = new HashSet<string>();
        }

        private static Kept _kept = new Kept();

        private static string KeptFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, "steam", "stats.json"); } }

        /// <summary>Reads what StoreStats wrote (none yet: no stats, nothing achieved).</summary>
        internal static void Load()
        {
            _kept = File.Exists(KeptFile) ? JsonConvert.DeserializeObject<Kept>(File.ReadAllText(KeptFile)) : new Kept();
        }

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
            _kept.Stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData) { _kept.Stats[pchName] = nData; return true; }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = _kept.Achieved.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName) { _kept.Achieved.Add(pchName); return true; }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            _kept.Stats.Clear();
            if (bAchievementsToo) _kept.Achieved.Clear();
            return true;
        }

        public static bool StoreStats()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(KeptFile));
            File.WriteAllText(KeptFile, JsonConvert.SerializeObject(_kept));
            Dispatcher.Broadcast(new UserStatsStored_t { m_nGameID = (uint)SteamUtils.GetAppID(), m_eResult = EResult.k_EResultOK });
            return true;
        }
    }
}
