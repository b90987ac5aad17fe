using System;
using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// The cutscenes, and the frame timers that the cutscene controllers wait on. The timers tick
	/// once a fixed frame through FrameCreator between Init and Destruct.
	/// </summary>
	public class CutsceneController
	{
		public enum CutscenesEn
		{
			Intro,
			FirstMurder,
			BikersRide,
			BusToVegas,
			PavementWalk,
			RoadAccident,
			SinkingYacht,
			PartyBus,
			ForestCrash,
			AmbulanceTrip,
			Halloween,
			Drugged,
			Campus,
			Underground
		}

		private class CutsceneTimer
		{
			public int Frames;
			public int Left;
			public Action OnComplete;
			public bool Once;
			public bool Done;
		}

		private static readonly List<CutsceneTimer> _timers = new List<CutsceneTimer>();

		private static bool _isInit;

		public static void Init()
		{
			Destruct();
			FrameCreator.AddFixed(ProcessTimers);
			_isInit = true;
		}

		/// <summary>
		/// Calls then once, after frames fixed frames.
		/// </summary>
		public static void Pause(int frames, Action then)
		{
			AddTimer(frames, then, true);
		}

		/// <summary>
		/// Calls action after frames fixed frames: once when nullAfterComplete, else every frames
		/// fixed frames until Destruct.
		/// </summary>
		public static void AddTimer(int frames, Action action, bool nullAfterComplete)
		{
			if (action == null)
			{
				return;
			}
			_timers.Add(new CutsceneTimer { Frames = frames, Left = frames, OnComplete = action, Once = nullAfterComplete });
		}

		private static void ProcessTimers()
		{
			// Timers added by a callback start on the next frame.
			int count = _timers.Count;
			for (int i = 0; i < count && i < _timers.Count; i++)
			{
				CutsceneTimer timer = _timers[i];
				if (timer.Done)
				{
					continue;
				}
				timer.Left--;
				if (timer.Left > 0)
				{
					continue;
				}
				if (timer.Once)
				{
					timer.Done = true;
				}
				else
				{
					timer.Left = Math.Max(timer.Frames, 1);
				}
				timer.OnComplete();
			}
			_timers.RemoveAll(e => e.Done);
		}

		public static void Destruct()
		{
			if (_isInit)
			{
				FrameCreator.RemoveFixed(ProcessTimers);
			}
			_isInit = false;
			_timers.Clear();
		}
	}
}
