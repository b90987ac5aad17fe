/*
 * Counts occurrences of one SteamStatsAndAchievements.EClientGameState event and runs a stored
 * callback once the count reaches a target. Instant achievements are checked each time
 * ProcessAchievement adds to the count. FinishLevel achievements only count there and are checked
 * when ProcessAchievementFinishLevel is called. After firing, an achievement either resets to its
 * start count and can fire again, or stays complete and ignores input until ResetAchievement(id)
 * is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Game.AchievementController
{
    public class Achievement : MonoBehaviour
    {
        public enum TypeE
        {
            Instant,
            FinishLevel
        }

        public SteamStatsAndAchievements.EClientGameState id = SteamStatsAndAchievements.EClientGameState.Kill;

		private TypeE type;

        private string triggerType;
		string triggerValue;

		private int startCount = 0;
		private int curCount = 0;
		private int needCount = 0;

		private bool complete;
		private bool resetOnComplete;

        private Action action;

        public Achievement(SteamStatsAndAchievements.EClientGameState id, TypeE type, Action action, bool resetOnComplete=true, int startCount=0, int needCount=1)
        {
            this.id = id;
            this.type = type;
            this.action = action;
            this.startCount = startCount;
            // The count begins at startCount, so with startCount 1 and needCount 1 a FinishLevel
            // achievement already meets its target before any event.
            this.curCount = this.startCount;
            this.needCount = needCount;
            this.resetOnComplete = resetOnComplete;
        }

        public Achievement(SteamStatsAndAchievements.Achievement id)
        {
        }

        public void ProcessAchievement(SteamStatsAndAchievements.EClientGameState id, int value = 1)
        {
            // Events are broadcast to every achievement, so each one drops ids other than its own.
            if (!id.Equals(this.id))
            {
                return;
            }

            if (complete)
            {
                return;
            }

            // FinishLevel achievements also count here, but they fire only in
            // ProcessAchievementFinishLevel.
            curCount += value;

            if (needCount <= curCount && type.Equals(TypeE.Instant))
            {
                
                if (action != null)
                {
                    action();
                }
                complete = true;

                CheckCustomAction();

                // With reset, complete is cleared at once, so needCount 5 fires on the 5th, 10th
                // and later multiples of five. Any count past needCount is discarded.
                if (resetOnComplete)
                {
                    ResetAchievement();
                }
            }
        }

        public void ProcessAchievementFinishLevel()
        {
            if (complete)
            {
                return;
            }

            // Adds nothing and only compares the count built up by ProcessAchievement.
            if (needCount <= curCount && type.Equals(TypeE.FinishLevel))
            {
                if (action != null)
                {
                    action();
                }
                complete = true;

                if (resetOnComplete)
                {
                    ResetAchievement();
                }
            }
        }

        public void ResetAchievement(SteamStatsAndAchievements.EClientGameState id)
        {
            if (!id.Equals(this.id))
            {
                return;
            }
            ResetAchievement();
        }

        private void ResetAchievement()
        {
            curCount = startCount;
            complete = false;
        }

        private void CheckCustomAction()
        {
        }
    }
}
