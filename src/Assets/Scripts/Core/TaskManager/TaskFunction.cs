using System;

namespace Assets.Scripts.Core.TaskManager
{
	/// <summary>
	/// A blocking task: its TaskExecutor asks the function once a frame and goes on to the next
	/// task only after it has answered true. A null function counts as done.
	/// </summary>
	public class TaskFunction
	{
		private readonly Func<bool> _function;

		public TaskFunction(Func<bool> function)
		{
			_function = function;
		}

		internal bool IsDone()
		{
			return _function == null || _function();
		}
	}
}
