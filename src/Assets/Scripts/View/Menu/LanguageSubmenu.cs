/*
 * Cycles through three language codes, en, ru and de, with previous and next buttons, starting
 * from the language stored in game options. Applying saves the choice and reloads the MainMenu
 * scene, set to open the title menu. Back closes the options menu on whichever of the title or
 * pause screens is showing.
 */
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
	public class LanguageSubmenu : SubmenuContext
	{
		public LanguageSubmenu(GameObject clip)
		{
			Init(clip);
		}

		public void Init(GameObject clip)
		{
			InitChilds(clip);
			// The list order sets the cycling order: index 0 is en, 1 is ru and 2 is de.
			availableValueList.Add(GameOptionsController.LanguageE.en.ToString());
			availableValueList.Add(GameOptionsController.LanguageE.ru.ToString());
			availableValueList.Add(GameOptionsController.LanguageE.de.ToString());
			ReadCurrentValueFromGameOptions();
			SetNewLabel(currentValue.ToUpper());
			GestureButton gestureButton = new GestureButton(_menuButtonsGO[0], PreviousValue, null, null);
			gestureButton.SetLabel(Lang.Transl(string.Empty).ToUpper());
			_menuButtons.Add(gestureButton);
			GestureButton gestureButton2 = new GestureButton(_menuButtonsGO[1], NextValue, null, null);
			gestureButton2.SetLabel(Lang.Transl(string.Empty).ToUpper());
			_menuButtons.Add(gestureButton2);
		}

		protected override void ApplyChanges()
		{
			// The option is written and saved before the scene loads. Reloading rebuilds the
			// menus, whose labels are translated only when their buttons are created.
			GameOptionsController.Instance.Language = currentValue;
			GameOptionsController.Instance.UpdateGameOptions();
			AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
			MenuInputManager.Instance.SetSubmenuContext(null);
			MenuInputManager.Instance.SetMenuContext(null);
			UnityEngine.Application.LoadLevel("MainMenu");
		}

		public void ReadCurrentValueFromGameOptions()
		{
			int num = 0;
			string language = GameOptionsController.Instance.Language;
			// Compares the stored code with each entry in turn; a stored "ru" matches at num 1, so
			// currentIndex becomes 1. If nothing matches, the loop ends without changing
			// currentIndex or currentValue.
			foreach (string a in availableValueList)
			{
				if (a.Equals(language))
				{
					currentIndex = num;
					currentValue = availableValueList[currentIndex];
					break;
				}
				num++;
			}
		}

		protected override void Back()
		{
			// The two screens are checked separately, so if both report showing, both close their
			// options.
			if (Gui.TitleScrn.IsShow())
			{
				Gui.TitleScrn.optionsMenu.DeselectButtons();
				Gui.TitleScrn.HideOptions();
			}
			if (Gui.GamePauseScrn.IsShow())
			{
				Gui.GamePauseScrn.optionsMenu.DeselectButtons();
				Gui.GamePauseScrn.HideOptions();
			}
		}
	}
}
