/*
 * Detects a touch held for two seconds. A press while _status is Finish calls Start when Target is
 * unset or matches, then a coroutine watches the clock. A release while in Start finishes the
 * gesture, or cancels it on a different target.
 */
using System;
using App.Core.InputManager;
using UnityEngine;
using System.Collections;

namespace App.Core.InputManager
{
	public class LongPressGesture:SimpleGesture
	{
		public System.Action<GestureEvent> OnActivate;
		
		public LongPressGesture ()
		{	
			_depth = 3;
		}
		
		public override void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.StartTouch (finger, fingersCount, position, target);
			
			GestureEvent evt = new GestureEvent();
			
			if(_status == GestureStatus.Finish)
			{
				if (Target == null ||  Target == target)
				{
					this.Start(evt);

					Gestures.StartCoroutine(BeginGesture());
				}
			}
		}

		private IEnumerator BeginGesture()
		{
			while (_status == GestureStatus.Start && (Time.time - this._timeBegin) < 2f)
			{
				yield return null;
			}
			
			// Only the time is tested here. The loop ends either on a status change or at 2 s, and
			// the handler runs, with an Activate event, in the second case.
			if(Time.time - this._timeBegin >= 2f && this.OnActivate != null)
			{
				GestureEvent evt = new GestureEvent();
				evt.Status = GestureStatus.Activate;
				
				this.OnActivate(evt);
			}

			yield break;
		}

		public override void FinishTouch (int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.FinishTouch (finger, fingersCount, position, target);
			
			GestureEvent evt = new GestureEvent();
			
			if(_status == GestureStatus.Start)
			{
				if (Target == null ||  Target == target)
					this.Finish(evt);
				else
					this.Cancel(evt);
			}
		}

		public override void Destruct ()
		{
			base.Destruct ();
			OnActivate = null;
		}
	}
}
