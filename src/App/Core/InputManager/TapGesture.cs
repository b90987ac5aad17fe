using UnityEngine;

namespace App.Core.InputManager
{
	/// <summary>
	/// A press and release on the target. Releasing elsewhere cancels it.
	/// </summary>
	public class TapGesture:SimpleGesture
	{
		public TapGesture ()
		{
			_depth = 1;
		}

		public override void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.StartTouch (finger, fingersCount, position, target);

			if (_status == GestureStatus.Finish && (Target == null || Target == target))
			{
				this.Start(new GestureEvent());
			}
		}

		public override void FinishTouch (int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.FinishTouch (finger, fingersCount, position, target);

			GestureEvent evt = new GestureEvent();

			if (_status == GestureStatus.Start)
			{
				if (Target == null || Target == target)
					this.Finish(evt);
				else
					this.Cancel(evt);
			}
		}
	}
}
