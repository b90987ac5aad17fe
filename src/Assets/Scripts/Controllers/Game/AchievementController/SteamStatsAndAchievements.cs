using System;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
    /// <summary>
    /// On the scene object SteamController: once Steam runs, it asks Steam for the user's stats;
    /// the achievements that AchievementController gives (through GPServicesController, by the
    /// same ids) are unlocked or counted on Steam here; Render lists them as Steam has them. The
    /// game's own progress is counted by AchievementController against EClientGameState.
    /// </summary>
    public class SteamStatsAndAchievements : MonoBehaviour
    {
        /// <summary>The game events that achievements count.</summary>
        public enum EClientGameState
        {
            PlayGame,
            Kill,
            KillWithoutAlarm,
            CompleteLevelWithoutAlarm,
            HideBody,
            UseTrap,
            Kill5PeopleInRow,
            Kill10PeopleInRow,
            Kill15PeopleInRow,
            PassLevelWithoutTraps,
            CompleteLevelIn3Min,
            CompleteGame,
            Die,
            EscapeFromCop,
            KillCallingCop,
            KillStuned,
            KillVegasThieves,
            Kill10PeopleWithCar,
            LoseLevelWith1Alive,
            CompleteLevelWithFBI,
            GetAssKickingForDance,
            KillWithHorse,
            Poison,
            CompleteAllAchievements,
        }

        /// <summary>The Steam achievements by their API names (the ids AchievementController reports).</summary>
        public enum Achievement
        {
            ACHIEVEMENT_ID_USE_TRAPS,
            ACHIEVEMENT_ID_KILL,
            ACHIEVEMENT_ID_HIDE_BODY,
            ACHIEVEMENT_ID_PASS_LEVELS_WITHOUT_TRAPS,
            ACHIEVEMENT_ID_PASS_LEVEL_WITHOUT_ALARM,
            ACHIEVEMENT_ID_IN_A_ROW_5,
            ACHIEVEMENT_ID_IN_A_ROW_10,
            ACHIEVEMENT_ID_IN_A_ROW_15,
            ACHIEVEMENT_ID_ESCAPE_FROM_COP,
            ACHIEVEMENT_ID_ESCAPE_FROM_COP_5,
            ACHIEVEMENT_ID_DIE,
            ACHIEVEMENT_ID_PHONE_THIEF,
            ACHIEVEMENT_ID_KILL_VEGAS_BURGLARS,
            ACHIEVEMENT_ID_COMPLETE_GAME,
            ACHIEVEMENT_ID_EPIC_FAIL,
            ACHIEVEMENT_ID_UNLOCK_ALL_ACHIEVEMENTS,
            ACHIEVEMENT_ID_EASTER_EGG,
            ACHIEVEMENT_ID_STUN_THE_COP,
            ACHIEVEMENT_ID_STALLION_ATTACK,
            ACHIEVEMENT_ID_SHOWMAN,
            ACHIEVEMENT_ID_HIT_AND_RUN,
            ACHIEVEMENT_ID_POISON_THE_COP,
            ACHIEVEMENT_ID_BANK_WITH_FBI,
            ACHIEVEMENT_ID_SILENT_KILLER,
        }

        private Callback<UserStatsReceived_t> _userStatsReceived;
        private bool _requestedStats;
        private bool _statsValid;

        /// <summary>Unlocks a Steam achievement by its API name and stores it.</summary>
        public static void UnlockAchievement(string name)
        {
            if (!SteamManager.Initialized)
                return;
            SteamUserStats.SetAchievement(name);
            SteamUserStats.StoreStats();
        }

        /// <summary>Adds steps to the Steam stat of an incremental achievement (named by its API name) and stores it.</summary>
        public static void IncrementStat(string name, int steps)
        {
            if (!SteamManager.Initialized)
                return;
            int value;
            SteamUserStats.GetStat(name, out value);
            SteamUserStats.SetStat(name, value + steps);
            SteamUserStats.StoreStats();
        }

        private void Update()
        {
            if (!SteamManager.Initialized || _requestedStats)
                return;

            if (_userStatsReceived == null)
                _userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            // Retried each frame until Steam takes the request; the answer comes as a callback.
            _requestedStats = SteamUserStats.RequestCurrentStats();
        }

        private void OnUserStatsReceived(UserStatsReceived_t callback)
        {
            if (callback.m_eResult != EResult.k_EResultOK)
            {
                Debug.Log("RequestStats - failed, " + callback.m_eResult);
                return;
            }
            _statsValid = true;
        }

        /// <summary>Lists every Steam achievement, achieved or not, as Steam has it now.</summary>
        public void Render()
        {
            if (!SteamManager.Initialized)
            {
                GUILayout.Label("Steamworks not Initialized");
                return;
            }
            if (!_statsValid)
            {
                GUILayout.Label("Waiting for the stats");
                return;
            }
            foreach (Achievement achievement in Enum.GetValues(typeof(Achievement)))
            {
                bool achieved;
                SteamUserStats.GetAchievement(achievement.ToString(), out achieved);
                GUILayout.Label(achievement + ": " + (achieved ? "achieved" : "not achieved"));
            }
        }
    }
}
