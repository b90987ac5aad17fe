using System;
using System.Collections.Generic;
using Assets.Scripts.Core.FrameManager;
using UnityEngine;

namespace Assets.Scripts.Core.TaskManager
{
	/// <summary>
	/// Sequential queue of tasks. While it holds tasks it ticks itself through FrameCreator, and it
	/// leaves FrameCreator when it finds the queue empty. The head task gets one frame: an instant
	/// task runs once, a blocking task is asked until it answers true, a pause waits out its
	/// frames; the next task starts on the next frame, so a fade or a typewriter queued step by
	/// step shows one step a frame.
	/// isFixed (default true) runs a task in the fixed step, which stops while Time.timeScale is 0;
	/// false runs it in the frame update, which goes on while the game is paused (screens, shadow
	/// and windows pass false). A pause counts the frames of the loop of the task queued before it.
	/// </summary>
	public class TaskExecutor
	{
		private class Task
		{
			public TaskAction Action;
			public TaskFunction Function;
			public int Frames;
			public bool IsFixed;
		}

		private readonly List<Task> _tasks = new List<Task>();
		private readonly Action _tickFixed;
		private readonly Action _tickNormal;
		private bool _lastFixed = true;
		private bool _isRegistered;
		private int _registeredFrame;
		private int _tickedFrame = -1;

		public TaskExecutor()
		{
			_tickFixed = TickFixed;
			_tickNormal = TickNormal;
		}

		public void AddInstantTask(TaskAction task, bool isFixed = true)
		{
			if (task == null)
			{
				return;
			}
			Add(new Task { Action = task, IsFixed = isFixed });
		}

		public void AddTask(TaskFunction task, bool isFixed = true)
		{
			if (task == null)
			{
				return;
			}
			Add(new Task { Function = task, IsFixed = isFixed });
		}

		/// <summary>
		/// The next task starts frames + 1 frames after the task before the pause.
		/// </summary>
		public void Pause(int frames)
		{
			if (frames <= 0)
			{
				return;
			}
			Add(new Task { Frames = frames, IsFixed = _lastFixed });
		}

		/// <summary>
		/// Stops ticking; the queued tasks stay and go on when a task is added again.
		/// </summary>
		public void Stop()
		{
			Unregister();
		}

		/// <summary>
		/// Empties the queue; the executor leaves FrameCreator at its next tick.
		/// </summary>
		public void Clean()
		{
			_tasks.Clear();
		}

		public void Destruct()
		{
			_tasks.Clear();
			Unregister();
		}

		private void Add(Task task)
		{
			_lastFixed = task.IsFixed;
			_tasks.Add(task);
			Register();
		}

		/// <summary>
		/// FrameCreator takes actions only after its Init, and a registered executor ticks in
		/// every frame update; so an executor that has not ticked for a whole frame since it
		/// registered registers again. Otherwise it leaves FrameCreator's lists untouched, since an
		/// action may add tasks while FrameCreator runs them.
		/// </summary>
		private void Register()
		{
			if (_isRegistered && (_tickedFrame >= _registeredFrame || Time.frameCount <= _registeredFrame + 1))
			{
				return;
			}
			_isRegistered = true;
			_registeredFrame = Time.frameCount;
			FrameCreator.AddFixed(_tickFixed);
			FrameCreator.AddNormal(_tickNormal);
		}

		private void Unregister()
		{
			_isRegistered = false;
			FrameCreator.RemoveFixed(_tickFixed);
			FrameCreator.RemoveNormal(_tickNormal);
		}

		private void TickFixed()
		{
			Tick(true);
		}

		private void TickNormal()
		{
			Tick(false);
		}

		private void Tick(bool isFixed)
		{
			_tickedFrame = Time.frameCount;
			if (_tasks.Count == 0)
			{
				Unregister();
				return;
			}
			Task task = _tasks[0];
			if (task.IsFixed != isFixed)
			{
				return;
			}
			if (task.Action != null)
			{
				_tasks.Remove(task);
				task.Action.Invoke();
			}
			else if (task.Function != null)
			{
				if (task.Function.IsDone())
				{
					_tasks.Remove(task);
				}
			}
			else if (--task.Frames <= 0)
			{
				_tasks.Remove(task);
			}
		}
	}
}
