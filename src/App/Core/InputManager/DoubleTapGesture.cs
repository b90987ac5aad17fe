/*
 * Recognises two presses on the same target within one second. A press while _status is Finish
 * resets the tap count to 1 and, if Target is unset or matches, calls Start and launches a timeout
 * coroutine. A press in any other status only bumps the count. A release finishes the gesture when
 * the count is exactly 2, so a third press before release leaves it to the timeout.
 */
using UnityEngine;
using System.Collections;

namespace App.Core.InputManager
{
	public class DoubleTapGesture:SimpleGesture
	{
		private int 	_currenrFinger	= 0;
		private int		_countTap		= 0;

		public DoubleTapGesture ()
		{	
			_depth = 2;
		}
		
		public override void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.StartTouch (finger, fingersCount, position, target);

			GestureEvent evt = new GestureEvent();
			
			if(_status == GestureStatus.Finish)
			{
				_countTap = 1;

				if (Target == null ||  Target == target)
				{
					this.Start(evt);

					Gestures.StartCoroutine(BeginGesture());
				}
			}
			else
			{
				_countTap++;
			}
		}
		
		public override void FinishTouch (int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.FinishTouch (finger, fingersCount, position, target);
			
			GestureEvent evt = new GestureEvent();

			if(_status == GestureStatus.Start && _countTap == 2)
			{
				if (Target == null ||  Target == target)
					this.Finish(evt);
				else
					this.Cancel(evt);
			}
		}

		private IEnumerator BeginGesture()
		{
			// Polls once per frame. After 1 s from _timeBegin, a gesture still in Start is
			// cancelled.
			while (_status == GestureStatus.Start && (Time.time - this._timeBegin) < 1f)
			{
				yield return null;
			}
			
			if (_status == GestureStatus.Start)
			{
				GestureEvent evt = new GestureEvent();
				this.Cancel(evt);
			}
			
			yield break;
		}
		
		public override void Destruct ()
		{
			base.Destruct ();
		}
	}
}
