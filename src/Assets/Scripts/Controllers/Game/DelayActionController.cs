/*
 * Counter gate that returns true once every max+1 calls. With a max of 2, it returns false, false,
 * true and then repeats.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class DelayActionController
	{
		int index;
		int max = 10000;

		public DelayActionController(int max)
		{
			this.max = max;
		}

		public bool ActionAvailable()
		{
			if (index < max)
			{
				index++;
				return false;
			}
			index = 0;
			return true;
		}
	}
}
