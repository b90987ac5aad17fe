/*
 * Shows a speech bubble whose sliced background is sized to the text length. The text is revealed
 * in three-character steps through a TaskExecutor. Init must run first.
 * ShowDialogTextAndRemoveOnTimer ignores new text while a bubble is visible and schedules Hide on
 * a timer, and FixedUpdate advances those timers. The visible flag clears only when Hide's fade
 * finishes.
 */
using System;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;

namespace Assets.Scripts.Controllers.Game
{
	public class DialogController : MonoBehaviour
	{
		private GameObject _clip;
		private tk2dSlicedSprite _bgSliced;
		private tk2dSpriteAnimator _bgSlicedAnim;
		private tk2dTextMesh _message;
		private string _text;

		private bool _isDialogVisible;
		private Alpha alpha;

		private TaskExecutor _taskExecutor = new TaskExecutor();

		public Action Oncomplete;

		/// <summary>
		/// Timers stepped once per FixedUpdate. They leave the list only through DeleteTimers or
		/// Destruct.
		/// </summary>
		System.Collections.Generic.List<TimerCustom> _timerList = new System.Collections.Generic.List<TimerCustom>();

		public void Init()
		{
			_clip = gameObject;
			_clip.SetActive(false);

			_bgSliced = _clip.GetChildByName("Bg").GetComponent<tk2dSlicedSprite>();
			_bgSliced.gameObject.active = true;

			_bgSlicedAnim = _clip.GetChildByName("Bg").GetComponent<tk2dSpriteAnimator>();
			_message = _clip.GetChildByName("Message").GetComponent<tk2dTextMesh>();
			_message.text = string.Empty;
			_message.Commit();
		}

		/// <summary>
		/// The delay is counted in timer steps driven by FixedUpdate.
		/// </summary>
		public void ShowDialogTextAndRemoveOnTimer(string tweenString, int delay = 150)
		{
			if (_isDialogVisible)
			{
				return;
			}
			ShowDialogText(tweenString);
			AddTimer(delay, Hide);
		}

		public void ShowDialogText(string tweenString)
		{
			_clip.SetActive(true);
			_isDialogVisible = true;

			if (_bgSlicedAnim.GetClipByName("Bg") != null)
			{
				_bgSlicedAnim.Play("Bg");
			}
			var slice = _clip.GetChildByName("Bg").GetComponent<tk2dSlicedSprite>();
			int symbols = tweenString.Length;
			// Six units per character plus four of padding: a 5-character line gives 34 by 9.
			int dimX = symbols * 6 + 4;
			int dimY = 9;
			slice.dimensions = new Vector2(dimX, dimY);
			slice.gameObject.active = true;
			// Drops reveal tasks left from a previous text so they cannot overwrite the new one.
			_taskExecutor.Clean();

			_message.text = string.Empty;
			_message.maxChars = tweenString.Length + 1;

			// "Goodbye" (7 characters) queues "Goo", then "Goodby", then the full string below,
			// which covers lengths that are not multiples of three.
			for (int i = tweenString.Length / 3, j = 1; j <= i; j++)
			{
				_taskExecutor.AddInstantTask(new TaskAction(SetDialogText, tweenString.Substring(0, j * 3)));
			}
			_taskExecutor.AddInstantTask(new TaskAction(SetDialogText, tweenString));
		}

		/// <summary>
		/// Fades from full opacity to 0. The Alpha is kept in a field so Destruct can destroy it if
		/// the fade is still running.
		/// </summary>
		public void Hide()
		{
			alpha = new Alpha(_clip);
			alpha.SetAlpha(1d);
			alpha.OnFadeOut = delegate 
			{
				alpha.Destruct();
				SetDialogText(string.Empty);
				_clip.SetActive(false);
				_isDialogVisible = false;
			};
			alpha.FadeOut(0d);
		}

		public void Destruct()
		{
			_message = null;
			_bgSliced = null;
			_timerList.Clear();
			_taskExecutor.Clean();
			if (alpha != null)
			{
				alpha.Destruct();
			}
			GOManager.Destroy(_clip);
		}


		private void PlaySound()
		{
		}

		/// <summary>
		/// Text is always shown uppercased.
		/// </summary>
		private void SetDialogText(string text)
		{
			_message.text = text.ToUpper();
			_message.Commit();
		}


		private void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
		{
			var timer = new TimerCustom();
			timer.InitTimer(cnt, () => {
				if (onComplete != null)
				{
					onComplete();
				}
			}, nullAfterComplete);
			_timerList.Add(timer);
		}

		public void FixedUpdate()
		{
			for (var i = 0; i < _timerList.Count; i++)
			{
				_timerList[i].ProcessTimer();
			}
		}
		public void DeleteTimers()
		{
			_timerList.Clear();
		}
	}
}
