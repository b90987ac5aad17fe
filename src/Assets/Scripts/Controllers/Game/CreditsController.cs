/*
 * Runs the credits when the object starts. It shows the Background and its Text child, then uses
 * HOTween to scroll the text 1400 units up, linearly, over 55 seconds. It then hides the text,
 * fades the background and returns to the main menu.
 */
using Holoville.HOTween;
using UnityEngine;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Controllers.Game
{
	public class CreditsController : MonoBehaviour
	{
		GameObject _text;
		GameObject _background;
		Vector3 _startPos;

		void Start()
		{
			_background = gameObject.GetChildByName("Background");
			_text = _background.GetChildByName("Text");
			StartCredits();
		}

		void StartCredits()
		{
			Show();
			// The true flag makes the position change relative to the text's current local
			// position.
			HOTween.To(_text.transform, 55f, new TweenParms().Prop("localPosition", new Vector3(0f, 1400f, 0f), true).Ease(EaseType.Linear).OnComplete(CompleteTween));
		}

		void CompleteTween()
		{
			Hide();
		}

		void Show()
		{
			_background.SetActive(true);
			_text.SetActive(true);
		}

		void Hide()
		{
			FadeOut(_background);
			_text.SetActive(false);
		}


		private void FadeOut(GameObject _go)
		{
			var alpha = new Alpha(_go);
			// The background starts at half opacity. The handler that leaves the level is attached
			// before the fade begins.
			alpha.SetAlpha(0.5);
			alpha.OnFadeOut = delegate {
				_go.SetActive(false);
				GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu, "MainMenu");
			};
			alpha.FadeOut(0d);
		}
	}
}
