using System;
using UnityEngine;

namespace App.Core.InputManager
{
	/// <summary>
	/// Base of the gestures that Gestures feeds with touches. A gesture bound to a Target only
	/// starts and finishes on it; without one it takes any touch. Start, Finish and Cancel set the
	/// status and raise OnStart, OnFinish and OnCancel.
	/// </summary>
	public class SimpleGesture
	{
		public GameObject Target;

		public Action<GestureEvent> OnStart;
		public Action<GestureEvent> OnFinish;
		public Action<GestureEvent> OnCancel;

		/// <summary>
		/// Gestures feeds each touch to the gestures in ascending depth.
		/// </summary>
		protected internal int _depth;

		protected GestureStatus _status = GestureStatus.Finish;

		/// <summary>
		/// Time.time when the gesture started.
		/// </summary>
		protected float _timeBegin;

		/// <summary>
		/// Fingers on the screen after the last touch event, the lifted one not counted.
		/// </summary>
		protected int _countFingers;

		public SimpleGesture()
		{
		}

		public virtual void StartTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			_countFingers = fingersCount;
		}

		public virtual void MoveTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			_countFingers = fingersCount;
		}

		public virtual void FinishTouch(int finger, int fingersCount, Vector3 position, GameObject target)
		{
			_countFingers = fingersCount;
		}

		protected void Start(GestureEvent evt)
		{
			_status = GestureStatus.Start;
			_timeBegin = Time.time;

			evt.Status = GestureStatus.Start;
			evt.Target = Target;
			evt.FingersCount = _countFingers;

			if (OnStart != null)
				OnStart(evt);
		}

		protected void Finish(GestureEvent evt)
		{
			_status = GestureStatus.Finish;

			evt.Status = GestureStatus.Finish;
			evt.Target = Target;
			evt.FingersCount = _countFingers;

			if (OnFinish != null)
				OnFinish(evt);
		}

		protected void Cancel(GestureEvent evt)
		{
			_status = GestureStatus.Finish;

			evt.Target = Target;
			evt.FingersCount = _countFingers;

			if (OnCancel != null)
				OnCancel(evt);
		}

		public virtual void Destruct()
		{
			_status = GestureStatus.Finish;
			Target = null;
			OnStart = null;
			OnFinish = null;
			OnCancel = null;
		}
	}
}
