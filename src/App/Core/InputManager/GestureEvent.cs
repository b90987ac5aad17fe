/*
 * Plain data passed to gesture handlers. Status defaults to Finish, and Offset and Position start
 * at zero.
 */
using UnityEngine;

namespace App.Core.InputManager
{
	public class GestureEvent
	{
		public GameObject Target;
		public float Scale;		
		public Vector3 Offset	= new Vector3(0f, 0f, 0f);
		public Vector3 Position = new Vector3(0f, 0f, 0f);
		
		public float Angle;
		public int FingersCount;
		public GestureStatus Status = GestureStatus.Finish;
		
		public GestureEvent ()
		{
		}

	}
}
