/*
 * Runs the level's objective banner. Init caches the "Bg" and "ObjectiveText" children, moves the
 * shared GUI container under this object, types the objective text in, and then fades the banner
 * out with Hide. ShowObjectiveText queues longer and longer prefixes of a string on a
 * TaskExecutor. It also starts a pulse in which two Alpha effects take turns changing the text's
 * alpha, and the pulse continues until _playTextAnimation is cleared. Hide and Destruct both clear
 * that flag, so the pulse ends at its next step; Destruct also empties the task queue and destroys
 * the objects.
 */
using System;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class LevelObjectiveController : MonoBehaviour
	{
		private GameObject _clip;                                  
		private tk2dCamera _camera;

		private GameObject _bg;
        private tk2dTextMesh _objectiveText;
        private string _text;

        private bool _completed;
	    private readonly TaskExecutor _taskExecutor = new TaskExecutor();

        public Action Oncomplete;

		public void OnEnable()                              
		{

		}

        /// <summary>
        /// Gate for the alpha pulse loop. Each step checks it before it creates the next effect, so
        /// clearing it stops the loop once the step in flight finishes.
        /// </summary>
        private bool _playTextAnimation;

		public void Init()                                
		{
			_clip = gameObject;                             
			_clip.SetActive(true);                         

			_bg = _clip.GetChildByName("Bg");

            _objectiveText = _clip.GetChildByName("ObjectiveText").GetComponent<tk2dTextMesh>();
            _objectiveText.text = string.Empty;
			_objectiveText.Commit();

			_camera = FindObjectOfType<tk2dCamera>();

            // Set before ShowObjectiveText so that its call to AnimateTextToShadow actually starts
            // the pulse. The Hide at the end of Init clears it again.
            _playTextAnimation = true;

			_bg.SetActive(true);
            ShowObjectiveText("Objective: kill them all!");

            GameController.Instance.GuiContainer.SetParent(_clip, false);
			_clip.SetZ(0);

		    transform.localScale = Vector3.one;

            // Init leaves the banner fading out, and the banner is deactivated when that fade
            // completes.
            Hide();
		}

        public void ShowObjectiveText(string tweenString)
        {
            // Drops any prefixes still queued from an earlier call, so two typing sequences never
            // interleave.
            _taskExecutor.Clean();
            
            _objectiveText.text = string.Empty;
            
            // Example: "Objective: kill them all!" has 25 characters, so maxChars becomes 26. The
            // loop below then queues prefixes of 3, 6, ..., 24 characters (25 / 3 = 8 steps).
            _objectiveText.maxChars = tweenString.Length + 1;

            for (var i = 1; i <= tweenString.Length / 3; i++ )
                _taskExecutor.AddInstantTask(new TaskAction(SetDialogText, tweenString.Substring(0, i*3)));

            // Integer division drops any remainder, so the full string is queued last to make the
            // final text complete.
            _taskExecutor.AddInstantTask(new TaskAction(SetDialogText, tweenString));
            
            AnimateTextToShadow();
        }

		public void Hide()
		{
            _playTextAnimation = false;
            
            var effAlpha = new Alpha(_clip);
            effAlpha.SetAlpha(1);
            // On completion the effect is disposed, and the clip is deactivated only if it still
            // exists, because Destruct may have destroyed it during the fade.
            effAlpha.OnFadeOut = () =>
            {
                effAlpha.Destruct();
                if (_clip != null)
                    _clip.SetActive(false);
            };
            effAlpha.FadeOut(0, 20, 100);
		}

		/// <summary>
		/// Clears the pulse flag and the task queue before destroying the objects, so no queued
		/// text update or pulse step runs against them afterwards.
		/// </summary>
		public void Destruct()
		{
            _camera = null;

            _objectiveText = null;
            _playTextAnimation = false;
		    _taskExecutor.Clean();
            
            GOManager.Destroy(_bg);
            GOManager.Destroy(_clip);
		}

        private void PlaySound()
        {
        }

        /// <summary>
        /// One half of the pulse. It starts the text at full alpha and fades toward 0.5. When it
        /// completes it disposes its effect and hands off to AnimateTextToNormal, which fades back
        /// to 1 and calls this method again.
        /// </summary>
        private void AnimateTextToShadow()
        {
            if (!_playTextAnimation)
                return;

            var effAlpha = new Alpha(_objectiveText.gameObject);
            effAlpha.SetAlpha(1);
            effAlpha.OnFadeOut = () =>
            {
                effAlpha.Destruct();
                AnimateTextToNormal();
            };
            effAlpha.FadeOut(0.5, 20);
        }

        private void AnimateTextToNormal()
        {
            if (!_playTextAnimation)
                return;

            var effAlpha = new Alpha(_objectiveText.gameObject);
            effAlpha.SetAlpha(.5);
            effAlpha.OnFadeIn = () =>
            {
                effAlpha.Destruct();
                AnimateTextToShadow();
            };
            effAlpha.FadeIn(1, 20);
        }

        private void SetDialogText(string text)
        {
            // The text is shown upper-cased, and Commit pushes the change to the tk2d mesh.
            _objectiveText.text = text.ToUpper();
            _objectiveText.Commit();
        }
	}
}
