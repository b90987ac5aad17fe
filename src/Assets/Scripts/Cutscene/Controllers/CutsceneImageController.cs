/*
 * Hides and indexes the image objects under a cutscene's "Scene" child, then shows or hides them
 * by name, either at once or with an alpha fade. Init must run first, because ShowImage and
 * Destruct read the shared Images dictionary. ShowImage clears IsShowed, and each effect sets it
 * back through ImageShowComplete, from a CutsceneController timer or from the Alpha helper's
 * callback, so callers can poll the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.SpriteManager;
using Pathfinding;

namespace Assets.Scripts.Cutscene.Controllers
{
	public class CutsceneImageController : MonoBehaviour
	{
		public static Dictionary<string, GameObject> Images {get; private set;}
		private static GameObject _scene = null;
		public static bool IsShowed = false;

		public static void Init(GameObject cut)
		{
			_scene = GOManager.GetChildByName(cut, "Scene");
			Images = new Dictionary<string, GameObject>();
			List<GameObject> images = GOManager.GetAllChilds(_scene);

			// Every child starts inactive; when names repeat, only the first object is kept.
			foreach (GameObject img in images)
			{
				img.active = false;
				if (!Images.ContainsKey(img.name)) {
					Images.Add(img.name, img);
				}
			}
		}

		public static void ShowImage (string imgName, ImageShowEffects effect, int frame, int delay, int stay, int frameOut)
		{
			IsShowed = false;

			// Names may be split by newlines, commas, spaces or tabs, and empty pieces are
			// skipped: "bg1, bg2" yields "bg1", "", "bg2" and acts on bg1 and bg2 with the same
			// effect.
			var names = imgName.Split('\n', ',', ' ', '\t');
			foreach(var emmiter in names.Where(emmiter => !string.IsNullOrEmpty(emmiter)))
			{
				if (!Images.ContainsKey(emmiter))
				{
					// A missing name marks the show complete and returns, so names after it are
					// not processed.
					Debug.Log("<color=red>Image not found: </color>" + emmiter);
					ImageShowComplete();
					return;
				}
				GameObject img = Images[emmiter];

				if (img == null)
				{
					ImageShowComplete();
					return;
				}

				switch (effect)
				{
					case ImageShowEffects.SimpleHide: CutsceneController.AddTimer(delay, () => { img.SetActive(false); ImageShowComplete(); }, true); break;
					case ImageShowEffects.SimpleShow: CutsceneController.AddTimer(delay, () => { img.SetActive(true); ImageShowComplete(); }, true); break;
					case ImageShowEffects.FadeIn: FadeInImg(img, frame, delay, ImageShowComplete); break;
					case ImageShowEffects.FadeOut: FadeOutImg(img, frame, delay, ImageShowComplete); break;
					// Fades in over frame after delay, then fades out over frameOut after waiting
					// stay; only the fade-out reports completion.
					case ImageShowEffects.FadeInOut: FadeInImg(img, frame, delay, () => FadeOutImg(img, frameOut, stay, ImageShowComplete)); break;
				} //End switch (effect)
			} //End of foreach(...)
		} //End of ShowImage()

		private static void ImageShowComplete()
		{
			IsShowed = true;
		}

		public static void FadeInImg(GameObject pict, int frame, int delay, Action onFadeIn, float value = 1f)
		{
			try
			{
				// Alpha is zeroed before the object is activated, so it first appears transparent;
				// the helper's FadeOut call then moves alpha to value, 1 by default.
				Alpha alpha = new Alpha(pict);
				alpha.SetAlpha(0);

				if (pict != null) {
					pict.SetActive(true);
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
			catch (Exception e)
			{
				// The callback still runs after a failure, so IsShowed gets set.
				Debug.LogException(e);
				if (onFadeIn != null) {
					onFadeIn();
				}
			}
		}

		public static void FadeOutImg(GameObject pict, int frame, int delay, Action onFadeOut, float value = 0f)
		{
			try
			{
				Alpha alpha = new Alpha(pict);
				alpha.SetAlpha(1f);
				pict.SetActive(true);

				alpha.OnFadeOut = () =>
				{
					if (pict != null) {
						pict.SetActive(false);	
					}
					if (onFadeOut != null) {
						onFadeOut();
					}
					alpha.Destruct();
				};

				alpha.FadeOut(value, frame, delay);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				if (onFadeOut != null) {
					onFadeOut();
				}
			}
		}
		
		public static void Destruct()
		{
			IsShowed = false;

			// Every indexed image is deactivated before the dictionary and scene reference are
			// dropped.
			foreach (string name in Images.Keys)
			{
				Images[name].SetActive(false);
			}
			Images.Clear();
			_scene = null;
		}

		public enum ImageShowEffects
		{
			SimpleShow,
			SimpleHide,
			FadeIn,
			FadeOut,
			FadeInOut
		}
	}
}
