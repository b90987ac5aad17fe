/*
 * Shows the quit confirmation with Cancel, Main Menu and Desktop buttons, and each click forwards
 * to the pause screen's quitPopUp. The menu registers itself with MenuInputManager while shown and
 * clears that context when hidden. Each button also gets the input-sign animation for the back,
 * advance or additional-action input.
 */
using System;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
	public class GamePauseQuitMenu : MenuContext
	{
		public GamePauseQuitMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "GamePauseQuitMenu");
		}

		protected override void CreateButtons()
		{
			// Cancel is the back button with the back sign, Main Menu is _forvardButton with the
			// advance sign, and Desktop is _forvardButton2 with the additional-action sign. Normal
			// and active label colours get the same values, so selection does not change the text
			// colours.
			GestureButton gestureButton = new GestureButton(_menuButtonsGO[0], OnClickButton0, null, null);
			gestureButton.SetLabel(Lang.Transl("Cancel").ToUpper());
			gestureButton.SetLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton.SetActiveLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton.SetAnimation(InputButtonSignController.Instance.GetBackButton());
			_backButton = gestureButton;
			_menuButtons.Add(gestureButton);
			GestureButton gestureButton2 = new GestureButton(_menuButtonsGO[1], OnClickButton1, null, null);
			gestureButton2.SetLabel(Lang.Transl("Main Menu").ToUpper());
			gestureButton2.SetLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton2.SetActiveLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton2.SetAnimation(InputButtonSignController.Instance.GetAdvanceButton());
			_forvardButton = gestureButton2;
			_menuButtons.Add(gestureButton2);
			GestureButton gestureButton3 = new GestureButton(_menuButtonsGO[2], OnClickButton2, null, null);
			gestureButton3.SetLabel(Lang.Transl("Desktop").ToUpper());
			gestureButton3.SetLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton3.SetActiveLabelColors(Color.white, Gui.GuiPupUpUltramarineShadow);
			gestureButton3.SetAnimation(InputButtonSignController.Instance.GetAdditionalActionButton());
			_forvardButton2 = gestureButton3;
			_menuButtons.Add(gestureButton3);
			buttonsCreated = true;
			UpdateMenu(false);
		}

		protected override void OnShow()
		{
			if (!buttonsCreated)
			{
				CreateButtons();
			}
			MenuInputManager.Instance.SetMenuContext(this);
		}

		protected override void OnHide()
		{
			// Setting the context to null means no menu receives input after the popup hides.
			MenuInputManager.Instance.SetMenuContext(null);
		}

		private void OnClickButton0()
		{
			Gui.GamePauseScrn.quitPopUp.Cancel();
		}

		private void OnClickButton1()
		{
			Gui.GamePauseScrn.quitPopUp.QuitMainMenu();
		}

		private void OnClickButton2()
		{
			Gui.GamePauseScrn.quitPopUp.QuitDesktop();
		}

		private Action button0Action;

		private Action button1Action;

		private Action button2Action;
	}
}
