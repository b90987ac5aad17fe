using System;

namespace Assets.Scripts.Core.TaskManager
{
	/// <summary>
	/// An instant task: one call, made when the task reaches the head of its TaskExecutor. The
	/// argument is taken when the task is made, so a fade step or a typewriter step keeps the value
	/// it was queued with.
	/// </summary>
	public class TaskAction
	{
		private readonly Action _action;

		public TaskAction(Action action)
		{
			_action = action;
		}

		public TaskAction(Action<double> action, double value)
		{
			if (action != null)
			{
				_action = () => action(value);
			}
		}

		public TaskAction(Action<string> action, string value)
		{
			if (action != null)
			{
				_action = () => action(value);
			}
		}

		internal void Invoke()
		{
			if (_action != null)
			{
				_action();
			}
		}
	}
}
