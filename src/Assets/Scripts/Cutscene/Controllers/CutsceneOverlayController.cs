/*
 * Drives a single overlay sprite on the GUI camera's "Cinematic" child: OverlayScene picks the
 * sprite and scale for the type, then turns it on or off or fades it. Init must run first to find
 * the sprite and hide it. IsShowed is cleared at the start of each call and set by OverlayActed
 * when the action ends, either directly for On and Off or from the fade callbacks, so callers can
 * poll it.
 */
using System;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Core.Effects;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	public class CutsceneOverlayController : MonoBehaviour
	{
		#region Props, const

		//FIELDS
		private const string CutCollection = "scCutsceneCommon";
		private static GameObject _cimematic = null;
		private static tk2dSprite _overlay;

		// PROPS
		public static bool IsShowed = false;
		#endregion

		#region Methods
		public static void Init (tk2dCamera camera)
		{
			_cimematic = GOManager.GetChildByName(camera.gameObject, "Cinematic");
			_overlay = GOManager.GetChildByName(_cimematic, "Overlay").GetComponent<tk2dSprite>();
            _overlay.gameObject.SetActive(false);
		}

		public static void OverlayScene(OverlayTypes type, OverlayAction action, int inFrame, int delay = 0, int stay = 0, int frameOut = 0)
		{
			IsShowed = false;

			switch (type)
            {
				case OverlayTypes.BlackRect:
					// Both rectangles use the same 170 by 95 scale, which covers the screen; the
					// flare types each use a smaller scale of their own.
					_overlay.transform.localScale = new Vector3(170f, 95f, 1f);
					SpriteManager.SetSprite(_overlay, CutCollection, "blackBg");
					break;
				case OverlayTypes.WhiteRect:
					_overlay.transform.localScale = new Vector3(170f,95f,1f);
					SpriteManager.SetSprite(_overlay, CutCollection, "whiteBg");
					break;
				case OverlayTypes.Flare:
					_overlay.transform.localScale = new Vector3(15f,7f,1f);
					SpriteManager.SetSprite(_overlay, CutCollection, "flare");
					break;
                case OverlayTypes.FlareRect:
					_overlay.transform.localScale = new Vector3(5.7f,2.5f,1f);
					SpriteManager.SetSprite(_overlay, CutCollection, "flareRect");
					break;
			}

            switch (action)
            {
				case OverlayAction.On: _overlay.gameObject.SetActive(true); OverlayActed(); break;
				case OverlayAction.Off: _overlay.gameObject.SetActive(false); OverlayActed(); break;
				case OverlayAction.FadeIn: FadeIn(inFrame, delay, OverlayActed); break;
				case OverlayAction.FadeOut: FadeOut(inFrame, delay, OverlayActed); break;
				// Fades in over inFrame after delay, then fades out over frameOut after waiting
				// stay; only the fade-out sets IsShowed.
				case OverlayAction.FadeInOut: FadeIn(inFrame, delay, () => FadeOut(frameOut, stay, OverlayActed)); break;
            }
        }

		public static void OverlayOnSkip(Action act)
		{
			// This always uses the black rectangle at full scale and fades it in over 15 frames
			// with no delay. It then sets IsShowed and runs act, which may be null.
			_overlay.transform.localScale = new Vector3(170f,95f,1f);
			SpriteManager.SetSprite(_overlay, CutCollection, "blackBg");
			FadeIn(15, 0, () => { OverlayActed(); if (act != null) {act();} });
		}

		public static void OverlayActed()
		{
			IsShowed = true;
		}

		public static void FadeIn(int frame, int delay, Action onFadeIn, float value = 1f)
		{
			try
			{
				Alpha alpha = new Alpha(_overlay.gameObject);
				// Alpha starts at zero before the sprite is activated; the helper's FadeOut call
				// then moves it to value, 1 by default.
				alpha.SetAlpha(0);

				if (_overlay != null && _overlay.gameObject != null) {
					_overlay.gameObject.SetActive(true);
				}

				alpha.OnFadeOut = () =>
				{
					if (onFadeIn != null) {
						onFadeIn();
					}
					alpha.Destruct();
				};

				alpha.FadeOut(value, frame, delay);
			} 
			catch
			{
			}
		}

		public static void FadeOut(int frame, int delay, Action onFadeOut, float value = 0f)
		{
			try
			{
				Alpha alpha = new Alpha(_overlay.gameObject);
				alpha.SetAlpha(1f);
				_overlay.gameObject.SetActive(true);

				alpha.OnFadeOut = () =>
				{
					// When the fade ends, the overlay is hidden before the callback runs.
					if (_overlay != null && _overlay.gameObject != null) {
						_overlay.gameObject.SetActive(false);	
					}
					if (onFadeOut != null) {
						onFadeOut();
					}
					alpha.Destruct();
				};

				alpha.FadeOut(value, frame, delay);
			}
			catch {}
		}

		internal static void Destruct ()
		{
			// Only the flag is reset; the overlay sprite and its references stay as they are.
			IsShowed = false;
		}
		#endregion

		#region Nested types
		public enum OverlayAction
		{
			On,
			Off,
			FadeIn,
			FadeOut,
			FadeInOut,
			ZoomIn,
			ZoomOut
		}

		public enum OverlayTypes
		{
			BlackRect,
			WhiteRect,
			Flare,
			FlareRect
		}
		#endregion
	}
}
