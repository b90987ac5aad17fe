// Stand-in for the Google Play Games plug-in, not the library: a local platform. Activate puts it
// in UnityEngine.Social.Active; signing in always succeeds on this machine; achievement progress
// and incremental steps are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, double> _progress = new Dictionary<string, double>();
        private readonly Dictionary<string, int> _steps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        /// <summary>Makes this platform UnityEngine.Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _localUser; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                double before;
                _progress.TryGetValue(achievementID, out before);
                _progress[achievementID] = Math.Max(before, progress);
            }
            if (callback != null) callback(ok);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                int before;
                _steps.TryGetValue(achievementID, out before);
                _steps[achievementID] = before + steps;
            }
            if (callback != null) callback(ok);
        }
    }
}
