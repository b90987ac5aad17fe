/*
 * Counts kills in a running combo and turns them into bonus score when the combo's timer expires.
 * Init registers ProcessTimer on FrameCreator's fixed list, and Destruct unregisters it. Each
 * AddKill restarts one timer, shortens the next timer's duration, refreshes the GUI multiplier and
 * shows milestone plates. When that timer completes, or CompleteCombo forces it, OnComplete pays
 * points times kills and resets the counters.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.Combo
{
	public class ComboBase : MonoBehaviour
	{
		/// <summary>
		/// A field rather than a const, so a subclass can overwrite it; OnComplete then resets the
		/// duration to the new value.
		/// </summary>
		protected int DEFAULT_TIMER_DURATION = 100;
		protected int DEFAULT_POINTS = 12;

		/// <summary>
		/// Never assigned here, so timerMod is 0 unless a subclass sets it, and the base combo's
		/// duration stays fixed.
		/// </summary>
		protected int defaultTimerMod;
		protected int killCount;
		protected int timerDuration;
		protected int timerMod;
		protected int points;
		protected ComboTypeE comboType;
		protected string subtype;

		/// <summary>
		/// Filled with Dictionary.Add in Init, so Init can run only once per instance; a second
		/// call throws on duplicate keys.
		/// </summary>
		protected Dictionary<ComboTypeE, string> message = new Dictionary<ComboTypeE, string>();
		protected Dictionary<Weapon.WeaponTypeE, string> weaponTypeSubmessage = new Dictionary<Weapon.WeaponTypeE, string>();

		/// <summary>
		/// Holds at most one timer per type. Removals are queued in removeTimerList so the
		/// dictionary is not changed while ProcessTimer enumerates its keys.
		/// </summary>
		protected Dictionary<ComboTypeE, TimerCustom> _timerList = new Dictionary<ComboTypeE, TimerCustom>();
		protected List<ComboTypeE> removeTimerList = new List<ComboTypeE>();

		/// <summary>
		/// Milestone kill counts whose plate has already been shown in the current combo.
		/// </summary>
		protected List<int> shownComboPlate = new List<int>();

		public virtual void Init(ComboTypeE type, string subtype = "")
		{
			timerDuration = DEFAULT_TIMER_DURATION;
			timerMod = defaultTimerMod;
			points = DEFAULT_POINTS;

			comboType = type;
			this.subtype = subtype;
			FrameCreator.AddFixed(ProcessTimer);

			message.Add(ComboTypeE.SingleKill, " multiple kill");
			message.Add(ComboTypeE.MultipleKill, "mass kill");
			message.Add(ComboTypeE.WithoutPolice, "without police");
			// The ByRoom text embeds the room subtype, for example "in " plus the subtype string.
			message.Add(ComboTypeE.ByRoom, "in " + subtype);
		}

		public void AddKill() 
		{
			killCount++;
			ShowComboTable();

			// Every kill replaces the timer, so the combo ends only after a full quiet period with
			// no kill.
			AddTimer(timerDuration, OnComplete, ComboTypeE.SingleKill);
			DecrementTimerDuration();
			GameController.Instance.guiComboController.UpdateComboMult(killCount);
		}

		public void CompleteCombo()
		{
			ClearLists();
			OnComplete();
		}

		private void OnComplete()
		{
			// A single kill earns no bonus; only the counter and duration are reset.
			if (killCount <= 1)
			{
				killCount = 0;
				timerDuration = DEFAULT_TIMER_DURATION;
				return;
			}
			// With 12 points and 4 kills, the bonus is 48, and the label is "X4" followed by a
			// space and the type's message.
			var addScore = points * killCount;
			GameController.Instance.AddComboScore(addScore, "X" + killCount + " " + message[comboType]);
			timerDuration = DEFAULT_TIMER_DURATION;
			shownComboPlate.Clear();
			killCount = 0;
		}

		public bool IsComboByTypeSubType(ComboTypeE type, string stype)
		{
			if (comboType.Equals(type))
			{
				// A null stype matches any subtype of the same type.
				if (subtype.Equals(stype) || stype == null)
				{
					return true;
				}
			}
			return false;
		}

		public void Destruct()
		{
			FrameCreator.RemoveFixed(ProcessTimer);
			ClearLists();
		}


		private void ClearLists()
		{
			_timerList.Clear();
			removeTimerList.Clear();
			shownComboPlate.Clear();
		}


		/// <summary>
		/// For example, 2000 with a mod of 20 becomes 1980 after one kill. The duration never drops
		/// below 40.
		/// </summary>
		private void DecrementTimerDuration()
		{
			if (timerDuration - timerMod > 0)
			{
				timerDuration -= timerMod;
			}

			if (timerDuration <= 40)
			{
				timerDuration = 40;
			}
		}


		private void ProcessTimer()
		{
			foreach (var key in _timerList.Keys)
			{
				_timerList[key].ProcessTimer();
			}
			ProcessRemove();
		}

		private void ProcessRemove()
		{
			foreach (var t in removeTimerList)
			{
				RemoveTimerFromList(t);
			}
			removeTimerList.Clear();
		}

		/// <summary>
		/// Removes an existing timer of that type immediately before adding, because Dictionary.Add
		/// throws on a duplicate key.
		/// </summary>
		private void AddTimer(int cnt, Action onComplete, ComboTypeE type = ComboTypeE.SingleKill, bool nullAfterComplete = true)
		{
			if (_timerList.ContainsKey(type))
			{
				RemoveTimer(type);
				ProcessRemove();
			}
			AddTimerToList(cnt, onComplete, type, nullAfterComplete);

		}

		private void AddTimerToList(int cnt, Action onComplete, ComboTypeE type = ComboTypeE.SingleKill, bool nullAfterComplete = true)
		{
			var timer = new TimerCustom();
			timer.InitTimer(cnt, () => {
				if (onComplete != null)
				{
					onComplete();
				}
			}, nullAfterComplete);
			_timerList.Add(type, timer);
		}

		private void RemoveTimer(ComboTypeE key)
		{
			removeTimerList.Add(key);
		}

		private void RemoveTimerFromList(ComboTypeE key)
		{
			_timerList.Remove(key);
		}


		/// <summary>
		/// Only SingleKill combos show plates, at 5, 10, 15 and 20 kills; each plate appears once
		/// until OnComplete clears the list. Only 5, 10 and 15 also report an achievement.
		/// </summary>
		private void ShowComboTable()
		{
			if (comboType.Equals(ComboTypeE.SingleKill))
			{
				if (killCount >= 5 && !shownComboPlate.Contains(5))
				{
					GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Combo);
					AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill5PeopleInRow);
					shownComboPlate.Add(5);
				}

				if (killCount >= 10 && !shownComboPlate.Contains(10))
				{
					GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Combo);
					AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill10PeopleInRow);
					shownComboPlate.Add(10);
				}

				if (killCount >= 15 && !shownComboPlate.Contains(15))
				{
					GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Danger);
					AchievementController.AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.Kill15PeopleInRow);
					shownComboPlate.Add(15);
				}

				if (killCount >= 20 && !shownComboPlate.Contains(20))
				{
					GameController.Instance.ComboTableController.ShowComboTableAnimation(ComboTableController.ComboTableE.Danger);
					shownComboPlate.Add(20);
				}
			}
		}

		public enum ComboTypeE
		{
			SingleKill,
			MultipleKill,
			WithoutPolice,
			ByRoom,
		}
	}
}
