/*
 * Backs the Twitch configuration popup with Cancel and Save buttons bound to the back and forward
 * inputs. It takes menu input when shown and returns it to the options menu when hidden. Save
 * writes through Windows.TwitchConfigInputField and then closes the popup, while Cancel hides this
 * menu and the popup without saving.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.Localization;
using App.Core.ButtonsManager;
using App.View;
using static App.View.Gui;
using App.View.Interface;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
	public class TwitchConfigMenu : MenuContext
    {
		public TwitchConfigMenu()
		{
		}

       public override void PreInit()
        {
            SetBundlPrefab("menu", "TitleScreenQuitMenu");
        }

        protected override void CreateButtons()
        {
            GestureButton gbutton;
            //cancel
            gbutton = new GestureButton(_menuButtonsGO[0], OnClickButton0);
            gbutton.SetLabel(Lang.Transl("Cancel").ToUpper());
            gbutton.SetLabelColors(Color.white, GuiPupUpUltramarineShadow);
            gbutton.SetActiveLabelColors(Color.white, GuiPupUpUltramarineShadow);
            gbutton.SetAnimation(InputButtonSignController.Instance.GetBackButton());
            // Cancel is kept as _backButton and shows the back input sign, so back and Cancel lead
            // to the same handler.
            _backButton = gbutton;
            _menuButtons.Add(gbutton);
            //save
            gbutton = new GestureButton(_menuButtonsGO[1], OnClickButton1);
            gbutton.SetLabel(Lang.Transl("Save").ToUpper());
            gbutton.SetLabelColors(Color.white, GuiPupUpUltramarineShadow);
            gbutton.SetActiveLabelColors(Color.white, GuiPupUpUltramarineShadow);
            gbutton.SetAnimation(InputButtonSignController.Instance.GetAdvanceButton());
            _forvardButton = gbutton;
            _menuButtons.Add(gbutton);


            buttonsCreated = true;

            UpdateMenu();
        }
		
		protected override void OnShow()
        {

            if (!buttonsCreated)
            {
                CreateButtons();
            }
            // Input focus is taken on every show so that the back and forward inputs reach these
            // two buttons.
            MenuInputManager.Instance.SetMenuContext(this);
        }

        protected override void OnHide()
        {
            // Hands input back to the options menu.
            MenuInputManager.Instance.SetMenuContext(Gui.TitleScrn.optionsMenu);
        }

        private void OnClickButton0()
        {
            // Hide runs OnHide, which returns input to the options menu before the popup closes.
            Hide();
            Gui.TitleScrn.twitchConfigPopup.Hide();
        }

        private void OnClickButton1()
		{
			// The input field's contents are saved before the popup is hidden.
			Windows.TwitchConfigInputField.Save();
            Gui.TitleScrn.twitchConfigPopup.Hide();
		}
	}
}
