/*
 * Shows a credits screen with one translated Back button that hides the title screen's credits
 * menu and reopens its options menu.
 */
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.View.Menu
{
	public class CreditsMenu : MenuContext
	{
		public CreditsMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "CreditsMenu");
		}

		protected override void OnShow()
		{
			if(!buttonsCreated)
			{
				// The flag is set before CreateButtons, so buttons are built only on the first
				// show; UpdateMenu, input focus and selection run on every show.
				buttonsCreated = true;
				CreateButtons();
			}
			UpdateMenu(false);
			MenuInputManager.Instance.SetMenuContext(this);
			SelectFirstActive();
		}

		protected override void CreateButtons()
		{
			var backButton = new GestureButton(_menuButtonsGO[0], OnClickBack);
			backButton.SetLabel(Lang.Transl("Back").ToUpper());
			backButton.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(backButton);
			_backButton = backButton;
			buttonsCreated = true;
		}

		private void OnClickBack()
		{
			 Gui.TitleScrn.creditsMenu.Hide();
             Gui.TitleScrn.optionsMenu.Show();
		}

	}
}
