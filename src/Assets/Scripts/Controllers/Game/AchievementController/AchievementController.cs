/*
 * Holds the game's list of achievement rules and fans gameplay events out to them. Init builds the
 * list through CreateAchievementList and marks initialisation done. After that, ProcessAchievement
 * sends each event id to every rule, and ProcessAchievementFinishLevel asks every rule to check
 * its level-end condition. Each rule's callback reports to GPServicesController, either adding 1
 * to an incremental achievement or reporting 100 percent. Progress calls are dropped while
 * CanProgressAchievements returns false, but ResetAchievement always passes through.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
    public class AchievementController : MonoBehaviour
    {
        /// <summary>
        /// Created during the class's static initialisation and exposed through Instance, so
        /// callers share this one list of rules.
        /// </summary>
        private static AchievementController instance = new AchievementController();
        public static AchievementController Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Filled only by CreateAchievementList; while it is empty, every Process and Reset call
        /// does nothing.
        /// </summary>
        List<Achievement> achievementList = new List<Achievement>();
        public SteamStatsAndAchievements steamStatsAndAchievements;

        bool isCreated = false;
		bool isInitAchievements = false;

        public AchievementController()
        {
            
        }

        public void Init()
        {
			Debug.Log("AchievementController::Init SteamManager.Initialized=" + SteamManager.Initialized);

            CreateAchievementList();
            // Set after the list is built, so a true IsInitAchievements from this path means the
            // rules exist.
            SetInitAchievements = true;
        }

        public void CreateAchievementList()
        {
            // Clearing first lets the list be rebuilt without duplicate rules, which would report
            // each event twice.
            achievementList.Clear();

            // The arguments after the callback are resetOnComplete, startCount and needCount. Here
            // the trap rule fires and re-arms on every UseTrap event.
            Achievement achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.UseTrap, Achievement.TypeE.Instant, () =>
            {
                GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_USE_TRAPS", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_KILL", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

            achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.HideBody, Achievement.TypeE.Instant, () =>
            {
				// ProcessAchievement with 100 reports a one-shot achievement as fully unlocked,
				// while ProcessAchievementIncremental adds a step to a counted one.
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_HIDE_BODY", 100d);
			}, true, 0, 1);
			achievementList.Add(achievement);

			// Its count starts at 1, which already meets needCount 1, and each reset returns it to
			// 1.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.PassLevelWithoutTraps, Achievement.TypeE.FinishLevel, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_PASS_LEVELS_WITHOUT_TRAPS", 1);
			}, true, 1, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, Achievement.TypeE.FinishLevel, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_PASS_LEVEL_WITHOUT_ALARM", 100d);
			}, true, 1, 1);
			achievementList.Add(achievement);
            
			// These in-a-row rules do not reset, so each fires once and then ignores its id until
			// ResetAchievement(id) re-arms it.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill5PeopleInRow, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_IN_A_ROW_5", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleInRow, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_IN_A_ROW_10", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill15PeopleInRow, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_IN_A_ROW_15", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_ESCAPE_FROM_COP", 100d);
			}, true, 0, 1);
			achievementList.Add(achievement);

            // This is a second rule on the same EscapeFromCop id. Both count each escape, so the
            // rule above fires on every escape and this one on every fifth.
            achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.EscapeFromCop, Achievement.TypeE.Instant, () =>
            {
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_ESCAPE_FROM_COP_5", 100d);
			}, true, 0, 5);				
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Die, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_DIE", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillCallingCop, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_PHONE_THIEF", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

            // Without reset and with needCount 5, this fires once on the fifth KillVegasThieves
            // count and then stays complete.
            achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillVegasThieves, Achievement.TypeE.Instant, () =>
            {
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_KILL_VEGAS_BURGLARS", 100d);
			}, false, 0, 5);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteGame, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_COMPLETE_GAME", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.LoseLevelWith1Alive, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_EPIC_FAIL", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteAllAchievements, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_UNLOCK_ALL_ACHIEVEMENTS", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.GetAssKickingForDance, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_EASTER_EGG", 100d);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillStuned, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_STUN_THE_COP", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillWithHorse, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_STALLION_ATTACK", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelIn3Min, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_SHOWMAN", 100d);
			}, true, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleWithCar, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_HIT_AND_RUN", 1);
			}, false, 0, 1);
			achievementList.Add(achievement);

			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.Poison, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_POISON_THE_COP", 1);
			}, true, 0, 1);
			achievementList.Add(achievement);

			// This is FinishLevel with startCount 0, so it needs at least one CompleteLevelWithFBI
			// event before ProcessAchievementFinishLevel runs. Each firing resets the count to 0.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithFBI, Achievement.TypeE.FinishLevel, () =>
			{
				GPServicesController.ProcessAchievement("ACHIEVEMENT_ID_BANK_WITH_FBI", 100d);
			}, true, 0, 1);
			achievementList.Add(achievement);

			// Fires once after 30 KillWithoutAlarm counts, adding a single step to the incremental
			// achievement, then stays complete.
			achievement = new Achievement(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm, Achievement.TypeE.Instant, () =>
			{
				GPServicesController.ProcessAchievementIncremental("ACHIEVEMENT_ID_SILENT_KILLER", 1);
			}, false, 0, 30);
			achievementList.Add(achievement);

			isCreated = true;
        }

        public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState id)
        {
            if (!CanProgressAchievements())
            {
                return;
            }

            // Every rule receives the id with value 1, and each ignores ids other than its own.
            achievementList.ForEach(delegate(Achievement a) {
                a.ProcessAchievement(id);
            });
        }

        /// <summary>
        /// Same broadcast, but it adds value to matching counts; for example, value 3 brings a
        /// 0-of-5 rule to 3.
        /// </summary>
        public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState id, int value)
		{
            if (!CanProgressAchievements())
            {
                return;
            }

            achievementList.ForEach(delegate (Achievement a) {
				a.ProcessAchievement(id,value);
			});
		}

        public void ResetAchievement(SteamStatsAndAchievements.EClientGameState id)
        {
            // Not gated by CanProgressAchievements, so resets apply even when progress is blocked.
            achievementList.ForEach(delegate (Achievement a) {
                a.ResetAchievement(id);
            });
        }

		public void ProcessAchievementFinishLevel()
		{
            if (!CanProgressAchievements())
            {
                return;
            }

			// Checks FinishLevel rules without adding to any count; Instant rules ignore this
			// call.
			achievementList.ForEach(delegate (Achievement a) {
				a.ProcessAchievementFinishLevel();
			});
		}

		/// <summary>
		/// Write-only flag; IsInitAchievements reads it back.
		/// </summary>
		public bool SetInitAchievements
		{
			set
			{
				isInitAchievements = value;
			}
		}


		public bool IsInitAchievements()
		{
			return isInitAchievements;
		}

        private bool CanProgressAchievements()
        {
            // The null check comes first so the PlayedLevelNum reads never run on missing save
            // data. Levels 0, 7 and 13 are excluded from progress; for example, PlayedLevelNum 7
            // drops every event.
            if (SaveGameController.Instance.GetSaveGameData() == null ||
                SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 0 ||
                SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 7 ||
                SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 13)
            {
                return false;
            }

            return true;
        }
    }
}
