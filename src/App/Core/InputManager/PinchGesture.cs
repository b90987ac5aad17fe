/*
 * Tracks a two-finger pinch and reports its scale. Finger 0's press stores the first point, and
 * finger 1's press stores the second, takes their distance as the baseline and calls Start. Moves
 * keep both current points updated. Once the distance has changed by the threshold, every later
 * move sends OnMove with the ratio of the current distance to the baseline. Lifting a finger so
 * fewer than two remain finishes an activated pinch and cancels one that never crossed the
 * threshold.
 */
using System;
using UnityEngine;

namespace App.Core.InputManager
{
	public class PinchGesture:SimpleGesture
	{
		private Vector3 _fingerPosition1		= new Vector3(0f, 0f, 0f);	
		private Vector3 _fingerPosition2		= new Vector3(0f, 0f, 0f);
		private Vector3 _fingerCurrPosition1	= new Vector3(0f, 0f, 0f); 
		private Vector3 _fingerCurrPosition2	= new Vector3(0f, 0f, 0f);
		
		private float _startDistance;
		private float _currDistance;
		public System.Action<GestureEvent> OnMove;

		/// <summary>
		/// Установлен если жест перешагнул порог срабатывания
		/// </summary>
		private bool _isActivate;
		
		public PinchGesture ()
		{
			
			_depth = 4;
		}
		
		public override void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.StartTouch (finger, fingersCount, position, target);
			
			GestureEvent	evt = new GestureEvent();
			
			if(_status != GestureStatus.Finish)
				return;
			
			if (Target == null ||  Target == target)
			{
				if(finger == 0)
				{
					this._fingerPosition1 = position;
					this._fingerCurrPosition1 = this._fingerPosition1;
				}
				else if(finger == 1)
				{
					this._isActivate = false;
					this._fingerPosition2 = position;
					this._fingerCurrPosition2 = this._fingerPosition2;
					
					this._startDistance = Vector3.Distance(this._fingerPosition1, this._fingerPosition2);
				
					this.Start(evt);
				}
			}
		}
		
		public override void FinishTouch (int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.FinishTouch (finger, fingersCount, position, target);
			
			GestureEvent
				evt = new GestureEvent();
			
			if(_status == GestureStatus.Start && this._countFingers < 2)
			{
				if(this._isActivate)
					this.Finish(evt);
				else 
					this.Cancel(evt);
			}
		}
		
		public override void MoveTouch (int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.MoveTouch (finger, fingersCount, position, target);
			
			if(finger == 0)
				this._fingerCurrPosition1 = position;
			else if(finger == 1)
				this._fingerCurrPosition2 = position;
			
			if(_status != GestureStatus.Start || this._countFingers < 2)
				return;
			
			_currDistance = Vector3.Distance(this._fingerCurrPosition1, this._fingerCurrPosition2);
			
			if(!this._isActivate)
			{
				// The threshold is scaled by Gestures.DisplayMultiple(). The move that crosses it
				// only sets the flag and sends no event.
				this._isActivate = (Mathf.Abs(this._currDistance-this._startDistance) >= GestureSetting.PINCH_MIN_POSITION * Gestures.DisplayMultiple());
			}
			else
			{
				GestureEvent evt = new GestureEvent();
				
				// Example: a baseline of 100 and a current distance of 150 give Scale 1.5, and 50
				// gives 0.5.
				evt.Scale = this._currDistance / this._startDistance;
				this.Move(evt);
			}
		}
		
		protected void Move (GestureEvent evt)
		{
			evt.Status = GestureStatus.Move;
			
			if ( this.OnMove != null)
				this.OnMove(evt);
		}
		
		/// <summary>
		/// Drops the OnMove handler after the base cleanup.
		/// </summary>
		public override void Destruct ()
		{
			base.Destruct ();
			
			this.OnMove = null;
		}
	}
}
