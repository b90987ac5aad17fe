/*
 * Maps dialog keys to English lines through one static instance built at type initialisation.
 * Every key is the name of a DialogEnum value, but No, Random and Enough have no entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class DialogDictionary
	{
		public Dictionary<string, string> dialogDictionary = new Dictionary<string, string>();

		public DialogDictionary()
		{
			// Dictionary.Add throws on a repeated key, so each key here must stay unique.
			dialogDictionary.Add("Hi", "Hi");
			dialogDictionary.Add("HowAreYou", "How are you?");
			dialogDictionary.Add("WhatsNew", "What is new?");
			dialogDictionary.Add("IMissYou", "I miss you!");
			dialogDictionary.Add("WaitForMe", "Wait for me!");
			dialogDictionary.Add("Why", "Why...");
			dialogDictionary.Add("OhNo", "Oh no...");
			dialogDictionary.Add("IGotYou", "I got you!");
			dialogDictionary.Add("YouAreFast", "You Are Fast");
			dialogDictionary.Add("IAmSickOfYou", "I'm sick of you!");
			dialogDictionary.Add("IAmLeaving", "I'm leaving!");
			dialogDictionary.Add("IAmSoTired", "I'm so tired!");
		}

		private static DialogDictionary _instance = new DialogDictionary();

		public static DialogDictionary Instance
		{
			get { return _instance; }
		}
	}
}
