/*
 * Runs a pause menu with Continue, Restart, Sound and Exit buttons. Enabling it sets
 * Time.timeScale to 0 and refreshes the score display. Update moves a wrapping selection with the
 * arrow keys or the left stick and fires the selected button on confirm. Escape, or the gamepad
 * back or menu button, resumes play. Continue, Restart and Exit each set timeScale back to 1.
 */
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;
using InControl;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class MenuManager : MonoBehaviour 
	{
		private GameObject _bg;
        /// <summary>
        /// One slot for each name in the Menu enum. Start fills slots 0 to 3 in the order Continue,
        /// Restart, Sound, Exit, and the children must be named after those enum names.
        /// </summary>
        private Button[] _buttons = new Button[System.Enum.GetNames(typeof(Menu)).Length];
		private int _selectedNum = 0;

		private int _digitCount = 5;
		private GameObject[] digits;

		private GameObject _score;
		private int _highScore;
		private ScoreGui _scoreComp;

		// Use this for initialization
		private void Start () 
		{
			_bg = gameObject.GetChildByName("Bg");
			_buttons[0] = gameObject.GetChildByName(Menu.Continue.ToString("G")).GetComponent<Button>();
            _buttons[1] = gameObject.GetChildByName(Menu.Restart.ToString("G")).GetComponent<Button>();
			_buttons[2] = gameObject.GetChildByName(Menu.Sound.ToString("G")).GetComponent<Button>();
			_buttons[3] = gameObject.GetChildByName(Menu.Exit.ToString("G")).GetComponent<Button>();

			_buttons[2].ChangeOnClick("sound-off", "sound-on");

			_buttons[0].ActOnMouseUp(OnContinue);
            _buttons[1].ActOnMouseUp(OnRestart);
			_buttons[2].ActOnMouseUp(OnSoundOff);
			_buttons[3].ActOnMouseUp(OnExit);

			_score = gameObject.GetChildByName("score_number");
			_scoreComp = _score.GetComponent<ScoreGui>();
			_scoreComp.Init();
		}

		private void OnEnable() 
		{
			Time.timeScale = 0;
		    // On the first activation OnEnable runs before Start, so the score component is
		    // fetched and initialized here if Start has not done it yet.
		    if (_scoreComp == null)
		    {
                _score = gameObject.GetChildByName("score_number");
                _scoreComp = _score.GetComponent<ScoreGui>();
                _scoreComp.Init();
            }

            if (_scoreComp != null)
			    _scoreComp.UpdateScore();
		}


		/// <summary>
		/// Both callers pass _selectedNum itself, so wrapping the field also changes num. Example:
		/// with four buttons, Down at index 3 gives 4, which wraps to 0; Up at 0 gives -1, which
		/// wraps to 3.
		/// </summary>
		void SelectButton(ref int num) {
			if (_selectedNum > _buttons.Length-1)
				_selectedNum = 0; 
			else if (_selectedNum < 0)
				_selectedNum = _buttons.Length-1;

			foreach (Button b in _buttons)
				b.Select(false);
			_buttons[num].Select(true);
		}

		int GetSelectButton() {
		    for (int i = 0; i < _buttons.Count<Button>(); i++)
		        if (_buttons[i].IsSelected())
		            return i;
			
			// -10 means nothing is selected. Update then highlights the first button without
			// changing _selectedNum.
			return -10;
		}

		private bool _updown = true;

		private void Update () {
			if (GetSelectButton() == -10)
				_buttons[0].Select(true);

			var inputDevice = InputManager.ActiveDevice;

			// && binds tighter than ||, so arrow keys step on every press. The stick needs the
			// _updown latch, which reopens only when LeftStickY reads exactly 0.
			if (Input.GetKeyDown(KeyCode.DownArrow) || inputDevice.LeftStickY < 0 && _updown)
			{
				_updown = false;
				_selectedNum++;
				SelectButton(ref _selectedNum);
			}
			else if (Input.GetKeyDown(KeyCode.UpArrow) || inputDevice.LeftStickY > 0 && _updown)
			{
				_updown = false;
				_selectedNum--;
				SelectButton(ref _selectedNum);
			}
			else if (inputDevice.LeftStickY == 0)
				_updown = true;

			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E) || inputDevice.Action1.WasPressed)
				_buttons[_selectedNum].OnMouseUp();

            if (Input.GetKeyDown(KeyCode.Escape) || inputDevice.Action2.WasPressed || inputDevice.MenuWasPressed)
                OnContinue();
		}

		public void OnContinue()
		{
            GameController.Instance.Paused = false;
			gameObject.SetActive(false);
			Time.timeScale = 1;
		}

        public void OnRestart()
		{
            // Unlike OnContinue, this does not clear Paused or deactivate the menu here; it only
            // restores timeScale after the reload call.
            GameController.Instance.ReloadLevel(false);
			Time.timeScale = 1;
		}

		public void OnSoundOff() 
		{
			Debug.Log("Sound");
		    GameController.SwitchMute();
		}

		public void OnExit() 
		{
			Debug.Log("OnExit");
			// timeScale is restored before quitting, which matters where Application.Quit does
			// nothing, such as in the editor.
			Time.timeScale = 1;
            Application.Quit();
		}
	}
}
