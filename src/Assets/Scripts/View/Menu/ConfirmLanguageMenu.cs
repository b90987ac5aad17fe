/*
 * Shows a two-button confirmation popup for a language change: Cancel and Save each hide this menu
 * and then call the matching method on the title screen's language popup. Showing it takes menu
 * input, and hiding it clears the input context.
 */
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.View.Menu
{
	public class ConfirmLanguageMenu : MenuContext
	{
		private System.Action button0Action;
		private System.Action button1Action;

		public ConfirmLanguageMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "ConfirmLanguageMenu");
		}

		protected override void CreateButtons()
		{
			// Position 0 is registered as the back button with the back sign animation; position 1
			// is the forward button with the advance sign.
			var backButton = new GestureButton(_menuButtonsGO[0], OnClickButton0);
			// Labels are translated once, when the buttons are built, in the language active then.
			backButton.SetLabel(Lang.Transl("Cancel").ToUpper());
			backButton.SetLabelColors(UnityEngine.Color.white, Gui.GuiPupUpUltramarineShadow);
			backButton.SetActiveLabelColors(UnityEngine.Color.white, Gui.GuiPupUpUltramarineShadow);
			backButton.SetAnimation(InputButtonSignController.Instance.GetBackButton());
			_backButton = backButton;
			_menuButtons.Add(backButton);

			var forwardButton = new GestureButton(_menuButtonsGO[1], OnClickButton1);
			forwardButton.SetLabel(Lang.Transl("Save").ToUpper());
			forwardButton.SetLabelColors(UnityEngine.Color.white, Gui.GuiPupUpUltramarineShadow);
			forwardButton.SetActiveLabelColors(UnityEngine.Color.white, Gui.GuiPupUpUltramarineShadow);
			forwardButton.SetAnimation(InputButtonSignController.Instance.GetAdvanceButton());
			_menuButtons.Add(forwardButton);
			_forvardButton = forwardButton;

			buttonsCreated = true;
			UpdateMenu(false);
		}

		protected override void OnShow()
		{
			if(!buttonsCreated)
			{
				CreateButtons();
			}
			MenuInputManager.Instance.SetMenuContext(this);
		}

		protected override void OnHide()
		{
			// Leaves no menu context set after the popup closes.
			MenuInputManager.Instance.SetMenuContext(null);
		}

		private void OnClickButton0()
		{
			// Hides before delegating, so the popup's cancel or save handler runs with this menu
			// already closed.
			Hide();
			Gui.TitleScrn.changeLanguagePopUp.OnClickCancel();
		}

		private void OnClickButton1()
		{
			Hide();
			Gui.TitleScrn.changeLanguagePopUp.Save();
		}
	}
}
