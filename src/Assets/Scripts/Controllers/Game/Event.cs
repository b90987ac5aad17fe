/*
 * InitSwat only writes a log line and does no other work.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class Event
	{
		public static void InitSwat()
		{
			Debug.Log("InitSwat");
		}
	}
}
