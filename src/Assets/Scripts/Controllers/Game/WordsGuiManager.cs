/*
 * Reveals a word letter by letter on a GUI clip, optionally followed by a score, then waits for
 * input. PlayString looks up one child object per letter and starts a chain. Each letter scales
 * in, and its tween completion plays a sound and calls PlayAnimation for the next letter while the
 * camera jolts; after the last letter the score scales in and the camera is reset. The final
 * PlayAnimation call starts a timer whose completion invokes Oncomplete and sets _completed, after
 * which FixedUpdate fires OncompleteAndPressButton once on any key or button.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class WordsGuiManager : MonoBehaviour
    {
        private GameObject _clip;
        private tk2dCamera _camera;
        private GameObject _bg;
        private GameObject[] _charImgs;
        /// <summary>
        /// Default title; TitleInit replaces it.
        /// </summary>
        private string _chars = "BUSTED";
        private int _count;

        private GameObject[] _digits;

        private int _digitCount = 5;
        private GameObject _score;
        private int _highScore;
        List<TimerCustom> _timerList = new List<TimerCustom>();
        TaskExecutor taskManager = new TaskExecutor();
        private bool _playScore = true;
        private bool _completed;

        public Action Oncomplete;
        public Action OncompleteAndPressButton;

        public WordsGuiManager() { }
     
        /// <summary>
        /// Each PlayString calls this before the title is built; the clip is this component's own
        /// GameObject and the camera is the first tk2dCamera found.
        /// </summary>
        public void Init()
        {
         
            _clip = this.gameObject;
            _bg = GOManager.GetChildByName(_clip, "Bg");  
            _camera = GameObject.FindObjectOfType<tk2dCamera>();     
            _bg.SetActive(true);
        }

        private void ScoreInit(int score)
        {
            _score = GOManager.GetChildByName(_clip, "score");
            // With no score child, _score stays null and PlayAnimation skips the score step.
            if(_score == null){
                return;
            }
            _score.SetActive(false);
            _highScore = score;
            _digits = new GameObject[_digitCount];
            _digits[0] = GOManager.GetChildByName(_score, "digit0");        
            _digits[1] = GOManager.GetChildByName(_score, "digit1");
            _digits[2] = GOManager.GetChildByName(_score, "digit2");
            _digits[3] = GOManager.GetChildByName(_score, "digit3");
            _digits[4] = GOManager.GetChildByName(_score, "digit4");
            for (int i = 0; i < _digitCount; i++)
            {
                
                _digits[i] = GOManager.GetChildByName(_score, "digit" + i);
                _digits[i].SetActive(true);
            }
        }



        private void TitleInit(string title) {
            _chars = title;
            if (_chars == "DEAD"){
                _chars = "DEAd";
            }
            if (_chars == "YBILI")
            {
                _chars = "YBILi";
            }
            _charImgs = new GameObject[_chars.Length];
            for (int i = 0; i < _chars.Length; i++)
            {
                _charImgs[i] = GOManager.GetChildByName(_clip, _chars[i].ToString());
                // Every letter starts hidden; CharAnimation shows each one when its turn comes.
                _charImgs[i].SetActive(false);
            }
        }

        public void PlayString(string message) {
            Init();
            TitleInit(message);
            PlayAnimation();
        }

         public void PlayString(string message, int score)
         {
            Init();
            TitleInit(message);
            ScoreInit(score);
            PlayAnimation();
        }

        /// <summary>
        /// The wrapper sets _completed after the optional callback, which lets FixedUpdate start
        /// listening for a key press.
        /// </summary>
        public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true) {
            TimerCustom timer = new TimerCustom();
            timer.InitTimer(cnt, () => {
                if (onComplete != null)
                {
                    onComplete();
                }
                _completed = true;
            }, nullAfterComplete);
            _timerList.Add(timer);
        }

        public void FixedUpdate(){
            for (int i = 0; i < _timerList.Count; i++)
            {
                _timerList[i].ProcessTimer();
            }
            if(_completed){
                // The handler is cleared after one call, so holding a key does not fire it again.
                if (Input.anyKey || InControl.InputManager.ActiveDevice.AnyButton)
                {
					if (OncompleteAndPressButton != null) {
						OncompleteAndPressButton ();
						OncompleteAndPressButton = null;
					}
                }
            }
        }

        private void PlaySound() {
            // Runs on each tween completion, so a sound and the next PlayAnimation step follow
            // every letter and the score.
            AudioController.Instance.PlayInstantAudio(AudioController.Instance.S_LETTERFALL, Vector3.zero, AudioController.Instance.SoundVolume * GameOptionsController.Instance.GetSoundVolume() / 100f);
            PlayAnimation();
        }
        private float Rnd(int max) {
            double rnd = (max / 2d + new System.Random().Next(max));
            if ((rnd % 2) == 0){
                rnd = 0;
            }else if ((rnd % 3) == 0){
                rnd = rnd * -1;
            }
            return (float)rnd;
        }

        private void PlayAnimation() {
            // _count is not reset here, so it carries progress through the chain: letters first,
            // then the score while _playScore is true, then the completion timer.
            if (_count < _charImgs.Count())
            {                
                CharAnimation(_charImgs[_count]);
                _count++;
                CameraShake(10, 5);
            }
            else if (_playScore && _score != null)
            {
                ScoreAnimation(_score);
            }
            else
            {
                AddTimer(1, Oncomplete);
            }
        }

        private void CameraShake() {
            // Moves the camera to a random local offset over 0.1 seconds, with each axis from -10
            // to 9 because int Random.Range excludes its max; z becomes 0.
            HOTween.To(
                _camera.transform
                , 0.1f
                , new TweenParms().Prop("localPosition", new Vector3(UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(-10, 10), 0)).Ease(EaseType.EaseInSine));
        }

		public void RestoreDefaultCameraPosition() {
			// Sets the world position, while RestoreDefaultCamera sets the local position and also
			// resets the zoom.
			_camera.transform.position = new Vector3 (0,0,-10);
		}

        private int _shift;
        private int _loop;
        private Vector3 _position;
        private bool isMoved;



        /// <summary>
        /// Stores the values and starts a single shake tween.
        /// </summary>
        private void CameraShake(int shift, int loop) {
            _shift = shift;
            _loop = loop;
            isMoved = true;
            CameraShake();
        }

        private void CharAnimation(GameObject ch) {
            ch.SetActive(true);
            // A relative From tween starts the letter 25 units larger on x and y and shrinks it
            // back to its set scale in 0.2 seconds.
            HOTween.From(
                ch.transform                
                    , 0.2f
                    , new TweenParms().Prop("localScale", new Vector3(25, 25, 0), true).Ease(EaseType.Linear).OnComplete(PlaySound)
                    );            
        }
        private void ScoreAnimation(GameObject score)
        {
            score.SetActive(true);
            HOTween.From(
                score.transform
                    , 0.2f
                    , new TweenParms().Prop("localScale", new Vector3(5, 5, 0), true).Ease(EaseType.Linear).OnComplete(onCompleteAnimations)
                    );
            // Cleared so the next PlayAnimation call moves on to the completion timer instead of
            // replaying the score.
            _playScore = false;
        }


		private void onCompleteAnimations() {
			// Undoes any shake offset and zoom before the final sound.
			this.RestoreDefaultCamera ();
			this.PlaySound();
		}

        /// <summary>
        /// Expects TitleInit to have run, since _charImgs is read without a null check; digits are
        /// destroyed only when a score child was found.
        /// </summary>
        public void Destruct() {
            GOManager.Destroy(_bg);
            for(int i = 0; i < _charImgs.Count(); i++ ){
                GOManager.Destroy(_charImgs[i]);
            }
            if (_score != null)
            {
                for (int i = 0; i < _digitCount; i++)
                {
                    GOManager.Destroy(_digits[i]);
                }
                GOManager.Destroy(_score);
            }
            GOManager.Destroy(_clip);
            
        }

        private void TweenTo(float axis, int delta) {
            if (axis < 0.5f)
            {
                _camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x + delta, _camera.transform.localPosition.y, _camera.transform.localPosition.z);
            }
            else {
                _camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x, _camera.transform.localPosition.y + delta, _camera.transform.localPosition.z);
            }
            _camera.ZoomFactor *= 1.01f;          
        }

        private void TweenFro(float axis, int delta)
        {
            if (axis < 0.5f)
            {
                _camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x - delta, _camera.transform.localPosition.y, _camera.transform.localPosition.z);
            }
            else {
                _camera.transform.localPosition = new Vector3(_camera.transform.localPosition.x, _camera.transform.localPosition.y - delta, _camera.transform.localPosition.z);
            }
        }

        private void RestoreDefaultCamera()
        {
            _camera.transform.localPosition = new Vector3(0,0, -10);            
            _camera.ZoomFactor = 1f;
        }

        public void SetContinueMessage(string text)
        {
            tk2dTextMesh tm = GOManager.GetChildByName(_clip, "ContinueText").GetComponent<tk2dTextMesh>();

            tm.text = text;
            // Commit rebuilds the tk2d text mesh so the new text shows.
            tm.Commit();
        }
    }
}
