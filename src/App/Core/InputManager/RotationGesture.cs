/*
 * Tracks a two-finger twist and reports an angle. When finger 1 lands, the two start points are
 * ordered so point 1 is the leftmost, and _reverce records whether the fingers were swapped so
 * later moves go into the matching slot. The start angle is the unsigned angle between the
 * point1→point2 vector and the up axis, and it is sent with Start. As in the pinch, activation
 * waits for the finger distance to change by a scaled threshold. After that, each move sends
 * OnMove with an angle relative to the start, and a release below two fingers finishes or cancels
 * the same way.
 */
using System;
using UnityEngine;

namespace App.Core.InputManager
{
	public class RotationGesture:SimpleGesture
	{
		private Vector3 _fingerPosition1		= new Vector3(0f, 0f, 0f);	
		private Vector3 _fingerPosition2		= new Vector3(0f, 0f, 0f);
		private Vector3 _fingerCurrPosition1	= new Vector3(0f, 0f, 0f); 
		private Vector3 _fingerCurrPosition2	= new Vector3(0f, 0f, 0f);
		
		private float	_startAngle;
		private float	_startDistance;
		private float	_currDistance;

		public System.Action<GestureEvent> OnMove;

		bool _isActivate;

		bool _reverce;
		
		Vector3 _baseVector = new Vector3(0f, 1f, 0f);
		
		public RotationGesture ()
		{
			_depth = 5;
		}
		
		public override void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			base.StartTouch (finger, fingersCount, position, target);

			GestureEvent evt = new GestureEvent();
			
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

					// Example: finger 0 at x=300 and finger 1 at x=100 set _reverce, so finger 0
					// feeds point 2 from now on.
					this._reverce = this._fingerPosition1.x > this._fingerPosition2.x;

					if(this._reverce)
					{
						Vector3 swap = this._fingerPosition1;
						this._fingerPosition1 = this._fingerPosition2;
						this._fingerPosition2 = swap;
						
						swap = this._fingerCurrPosition1;
						this._fingerCurrPosition1 = this._fingerCurrPosition2;
						this._fingerCurrPosition2 = swap;
					}
					
					// Point 2 is never left of point 1 here, so the vector's x is non-negative and
					// the angle runs from 0 to 180. Horizontal fingers give 90.
					this._startAngle = Vector3.Angle(-this._fingerPosition1+this._fingerPosition2, this._baseVector);
					this._startDistance = Vector3.Distance(this._fingerPosition1, this._fingerPosition2);

					evt.Angle = _startAngle;
					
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
			
			if( this._reverce)
			{
				if(finger == 0)
					this._fingerCurrPosition2 = position;
				else if(finger == 1)
					this._fingerCurrPosition1 = position;
			}
			else
			{
				if(finger == 0)
					this._fingerCurrPosition1 = position;
				else if(finger == 1)
					this._fingerCurrPosition2 = position;
			}
			
			
			if(_status != GestureStatus.Start || this._countFingers < 2)
				return;

			if(!this._isActivate)
			{
				// Only distance, not angle, decides activation, and _currDistance is not updated
				// after that.
				this._currDistance = Vector3.Distance(this._fingerCurrPosition1, this._fingerCurrPosition2);

				this._isActivate = (Mathf.Abs(this._currDistance-this._startDistance) >= GestureSetting.ROTATION_MIN_POSITION * Gestures.DisplayMultiple());
			}
			else
			{
				GestureEvent evt = new GestureEvent();

				Vector3 currentVector = -this._fingerCurrPosition1+this._fingerCurrPosition2;

				// Worked example with a start angle of 90: the vector (70,70) makes 45° with up,
				// so Angle = 90 − 45 = 45. The vector (−70,70) also measures 45°, but x ≤ 0
				// negates the result, giving −45.
				if(currentVector.x > 0)
				{
					evt.Angle = this._startAngle - Vector3.Angle(currentVector, this._baseVector);
				}
				else
				{
					evt.Angle = -(this._startAngle - Vector3.Angle(currentVector, this._baseVector));
				}

				this.Move(evt);
			}
		}
		
		protected void Move (GestureEvent evt)
		{
			evt.Status = GestureStatus.Move;
			
			if ( this.OnMove != null)
				this.OnMove(evt);
		}
		
		public override void Destruct ()
		{
			base.Destruct ();
			
			this.OnMove = null;
		}
	}
}
