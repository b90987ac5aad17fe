/*
 * Groups dialog choices by situation. Each enum starts with No and Random before the specific
 * lines, whose names match DialogDictionary keys except Enough.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	[Serializable]
	public class DialogEnum
	{
		public enum Common
		{
			No,
			Random,
			Hi,
			HowAreYou,
			WhatsNew
		}

		public enum AdmirerBefore
		{
			No,
			Random,
			IMissYou,
			WaitForMe,
			Why,
			OhNo
		}

		public enum AdmirerReach
		{
			No,
			Random,
			IGotYou,
			YouAreFast,
			Why,
			OhNo
		}

		public enum AdmirerAfter
		{
			No,
			Random,
			Enough,
			IAmSickOfYou,
			IAmLeaving,
			IAmSoTired
		}

		private static DialogEnum _instance = new DialogEnum();

		public static DialogEnum Instance
		{
			get { return _instance; }
		}

	}
}
