/*
 * Types a message into the "Text" mesh under the GUI camera's "Cinematic" child, one step at a
 * time. ShowMessage with arguments only stores the message, timing and scale, then raises a flag.
 * The next FixedUpdate of an instance of this component clears the flag and calls the
 * parameterless ShowMessage. That method reschedules itself through CutsceneController.Pause until
 * MessageShown blanks the text and sets IsShown.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	public class CutsceneTextController : MonoBehaviour
	{
		#region Data, Props
		// FIELDS
		private static string _message = string.Empty;
		private static tk2dTextMesh _text = null;
		private static tk2dCamera _cameraGui;
		private static GameObject _cimematic = null;
		private static int _phace = 0;
		private static int _secPerChar = 5;
		private static int _secPauseMessage = 70;
		private static bool _showMess = false;
		private static int _messCount = 0;

		// PROPS
		public static bool IsShown = false;
		#endregion

		#region Methods
		public static void Init (tk2dCamera camera)
		{
			_cameraGui = camera;
			_cimematic = GOManager.GetChildByName(_cameraGui.gameObject, "Cinematic");
			_text = GOManager.GetChildByName(_cimematic, "Text").GetComponent<tk2dTextMesh>();
			_text.text = string.Empty;
		}

		public static void ShowMessage (string mess, int perChar, int phrasePause, int phace)
		{
			IsShown = false;
			_messCount = 0;
			_secPerChar = perChar;
			_secPauseMessage = phrasePause;
			_message = mess;
			_phace = phace;
			_showMess = true;

			if (_text != null)
			{
				// Longer messages get a smaller scale: a 170-character message falls in the 165
				// band and gets 1.3, while anything under 165 gets 1.5.
				if (mess.Length >= 200) {
					_text.scale = new Vector3(1f, 1f, 1f);
				} else if (mess.Length >= 190) {
					_text.scale = new Vector3(1.1f, 1.1f, 1f);
				} else if (mess.Length >= 180) {
					_text.scale = new Vector3(1.2f, 1.2f, 1f);
				} else if (mess.Length >= 165) {
					_text.scale = new Vector3(1.3f, 1.3f, 1f);
				} else {
					_text.scale = new Vector3(1.5f, 1.5f, 1f);				
				}
			}
		}

		private static void MessageShown()
		{
			try
			{
				_message = string.Empty;
				_messCount = 0;
				_text.text = _message;
				_showMess = false;
				IsShown = true;
			}
			catch {}
		}

		public static void ShowMessage ()
		{
			if (_text == null)
			{
				return;
			}

			try
			{
				// When phace equals the length, each step shows the first _messCount characters
				// and raises the counter. For "abc" the steps show "", "a" and "ab", and reaching
				// 3 schedules MessageShown after the phrase pause.
				if (_phace == _message.Length)
				{
					if (_messCount <= _message.Length)
					{
						_text.text = _message.Substring(0, _messCount);
						_messCount++;
						CutsceneController.Pause(_secPerChar, ShowMessage);
					}


					if (_messCount == _message.Length)
					{
						CutsceneController.Pause(_secPauseMessage, MessageShown);
					}
				}
				else 
				{
					if (_messCount <= _phace)
					{
						// Otherwise phace counts steps: the shown prefix is capped at the message
						// length, and the step where the counter equals phace shows the whole
						// message.
						int sub = _messCount < _message.Length ? _messCount : _message.Length;
						_text.text = _messCount < _phace ? _message.Substring(0, sub) : _message;
						_messCount++;
						CutsceneController.Pause(_secPerChar, ShowMessage);
					}

					if (_messCount == _phace)
					{
						CutsceneController.Pause(_secPauseMessage, MessageShown);
					}
				}
			}
			catch {}
		}

		public void FixedUpdate () 
		{
			if (_showMess)
			{
				_showMess = false;
				ShowMessage();
			}
		}

		internal static void Destruct ()
		{
			IsShown = false;
	
			_message = string.Empty;
			if (_text != null) {
				_text.text = string.Empty;
			} 
			_text = null;
			_cameraGui = null;
			_cimematic = null;
		}
		#endregion
	}
}
