// Stand-in for the Unity 4 engine's Social API, not the engine: a local platform that signs in
// and keeps achievement progress in memory; a plug-in may put its own platform in Social.Active.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public class Local : ISocialPlatform, ILocalUser
    {
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = authenticated;
            if (ok) Progress[achievementID] = Math.Max(progress, Progress.ContainsKey(achievementID) ? Progress[achievementID] : 0);
            if (callback != null) callback(ok);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;
        public static ISocialPlatform Active
        {
            get { return _active ?? (_active = new Local()); }
            set { _active = value; }
        }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string id, double progress, Action<bool> callback) { Active.ReportProgress(id, progress, callback); }
    }
}
