/*
 * Animates a menu background with two independent timer loops. The first recolors the light
 * sprites, fades the lights group in, fades it out, and starts over after a random wait; the
 * second toggles the "Time" child on and off. Timers go into a static TimerCustom list, and
 * FixedUpdate calls ProcessTimer on each one while CanPlay is true. Clearing CanPlay stops both
 * loops, because AddTimer then adds nothing and pending timers are no longer processed.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class MenuBgAnimator : MonoBehaviour
	{
		private GameObject _lights;
		private GameObject _lightWindow;
		private GameObject _lightFog;

		private tk2dSprite _lightWindowSprite;
		private tk2dSprite _lightFogSprite;

		private GameObject _time;

		public bool CanPlay;

        /// <summary>
        /// Candidate tints. SwitchColor picks one and applies it to both the window and fog sprites
        /// so they match.
        /// </summary>
        private readonly Color[] _lightColors = 
            { new Color32(218,137,248,255), new Color32(104,249,205,255), new Color32(8, 217, 242, 255) } 
            ;

        // Init after all other object
		private void Start()
		{
			_lights = gameObject.GetChildByName("Lights");
			_lightWindow = _lights.GetChildByName("WindowLight");
			_lightWindowSprite = _lightWindow.GetComponent<tk2dSprite>();
			_lightFog = _lights.GetChildByName("Fog");
			_lightFogSprite = _lightFog.GetComponent<tk2dSprite>();

			_lights.SetActive(false);

			_time = gameObject.GetChildByName("Time");

		    // The list is static and shared by every instance, so it is emptied here before this
		    // instance schedules its own timers.
		    TimerList.Clear();

          	CanPlay = true;

            TimeShow();

			Animate();
		}

        /// <summary>
        /// Entry and re-entry point of the light loop; HideLight calls it again when each fade-out
        /// finishes.
        /// </summary>
        private void Animate()
		{
			if (!CanPlay)
				return;

			SwitchColor();
		    ShowLight();
		}

		private void ShowLight()
		{
			int showingTime = 5;
			// Random.Range with ints excludes the upper bound, so the wait is 250 to 499 timer
			// counts.
			int timeToShow = UnityEngine.Random.Range(250, 500);

            if (_lights != null)
            {
                _lights.SetActive(false);
                AddTimer(timeToShow, () =>
                {
                    if (CanPlay)
                        FadeIn(_lights, showingTime, 0, HideLight);
                }, true);
            }
		}

		private void HideLight()
		{
			// The fade-out length is random between 30 and 74, so each cycle ends differently.
			int showingTime = UnityEngine.Random.Range(30, 75);
			FadeOut(_lights, showingTime, 0, Animate);
		}
		private void SwitchColor()
		{
		    Color color = _lightColors[UnityEngine.Random.Range(0, _lightColors.Length)];
			_lightWindowSprite.color = color;
			_lightFogSprite.color = color;
		}

		private void TimeShow()
		{
		    if (CanPlay)
		        AddTimer(30, () =>
		        {
		            _time.SetActive(true);
		            TimeHide();
		        }, true);
		}

		private void TimeHide()
		{
		    if (CanPlay)
		        AddTimer(30, () =>
		        {
		            _time.SetActive(false);
		            TimeShow();
		        }, true);
		}

		/// <summary>
		/// Starts the object at alpha 0, activates it, and hands maxAlpha, frame and delay to
		/// Alpha.FadeOut. When that reports done, the caller's action runs and the effect is
		/// disposed. Any exception during setup is caught and ignored; the callback then never
		/// runs, and any loop chained through it stops.
		/// </summary>
		public static void FadeIn(GameObject pict, int frame, int delay, Action onFadeIn) 
		{
			try 
			{
				var effAlpha = new Alpha(pict);
				effAlpha.SetAlpha(0);
						
				if (pict != null)
					pict.SetActive(true);

				effAlpha.OnFadeOut = () =>
				{
					if (onFadeIn != null)
						onFadeIn();
					effAlpha.Destruct();
				};
						
				effAlpha.FadeOut(maxAlpha, frame, delay);
			} 
			catch 
			{ }
		}

		/// <summary>
		/// Mirror of FadeIn: starts at maxAlpha and fades to 0, and deactivates the object before
		/// calling back.
		/// </summary>
		public static void FadeOut(GameObject pict, int frame, int delay, Action onFadeOut) 
		{
			try 
			{
				var effAlpha = new Alpha(pict);
				effAlpha.SetAlpha(maxAlpha);
				pict.SetActive(true);

				effAlpha.OnFadeOut = () =>
				{
					if (pict != null) 
						pict.SetActive(false);

					if (onFadeOut != null)
						onFadeOut();

					effAlpha.Destruct();
				};

				effAlpha.FadeOut(0, frame, delay);
			} 
			catch { }
		}
			
		/// <summary>
		/// Upper alpha for the lights, so these helpers never bring them to full opacity.
		/// </summary>
		private static float maxAlpha = .75f;
		private static readonly List<TimerCustom> TimerList = new List<TimerCustom>();

		public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
		{
			if (!CanPlay)
				return;

			// A count of 0 runs the callback immediately instead of creating a timer.
			if (cnt == 0)
			{
				if (onComplete != null)
					onComplete();
			    _completed = true;
			    return;

			}
			var timer = new TimerCustom();
			timer.InitTimer(cnt, ()=>
			{
				if (onComplete != null)
					onComplete();
				_completed = true;
			}, nullAfterComplete);

			TimerList.Add(timer);
		}

		static bool _completed = false;


		/// <summary>
		/// Each TimerCustom gets one ProcessTimer call per fixed step, so timing follows the fixed
		/// timestep rather than the frame rate.
		/// </summary>
		public void FixedUpdate()
		{
			if (CanPlay)
			{
				for (int i = 0; i < TimerList.Count; i++)
				{
					TimerList[i].ProcessTimer();
				}
			}
		}
	}
}
