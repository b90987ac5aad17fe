/*
 * Sends achievement reports to SteamStatsAndAchievements and to Google Play Games. Init activates
 * the Play Games platform and starts sign-in once. Each report method first calls
 * SteamStatsAndAchievements, then forwards to Play Games only if the local user is authenticated,
 * and otherwise just logs.
 */
using GooglePlayGames;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
    public static class GPServicesController
    {
        static bool _isInit;

        public static void Init()
        {
            if (!_isInit)
            {
                PlayGamesPlatform.Activate();
                // Sign-in finishes asynchronously, so reports made before it succeeds skip Play
                // Games.
                Social.localUser.Authenticate((bool success) => {
                    Debug.Log(success ? "Google Play Services Authenticated" : "Google Play Services Login failed");
                });
                _isInit=true;
            }
        }


        public static void ProcessAchievementIncremental(string achievement, int progress)
        {
            // Runs before the sign-in check, so this stat grows even when Play Games is
            // unavailable.
            SteamStatsAndAchievements.IncrementStat(achievement, progress);
            if (Social.localUser.authenticated)
            {
                ((PlayGamesPlatform)Social.Active).IncrementAchievement(
                    achievement, progress, (bool success) => {
                    Debug.Log(success ? "Increment Achievement unlocked" : "Increment Achievement unlock failed");
                });
            }
            else
            {
                Debug.Log("Authenticate please");
            }
        }


        public static void ProcessAchievement(string achievement, double progress=100)
        {
            // UnlockAchievement runs only for progress of 100 or more, while any value is still
            // sent to ReportProgress.
            if (progress >= 100) SteamStatsAndAchievements.UnlockAchievement(achievement);
            if (Social.localUser.authenticated)
            {
                Social.ReportProgress(achievement, progress, (bool success) => {
                    Debug.Log(success ? "Achievement unlocked" : "Achievement unlock failed");
                });
            }
            else
            {
                Debug.Log("Authenticate please");
            }
        }
    }
}
