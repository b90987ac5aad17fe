/*
 * Builds the title screen's main menu of four gesture buttons (continue, new game, options and
 * quit) and sends each click to the screen, game start or popup it opens. The buttons are created
 * lazily on the first show and flagged with buttonsCreated, so later shows reuse them. Continue is
 * greyed out unless save data exists with the first level open.
 */
using App.Core.ButtonsManager;
using App.View;
using static App.View.Gui;
using App.View.Interface;
using UnityEngine;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;

namespace Assets.Scripts.View.Menu
{
	public class TitleScreenMenu : MenuContext 
	{
		public TitleScreenMenu()
		{
		}

        public override void PreInit()
        {
            SetBundlPrefab("menu", "TitleScreenMenu");
        }

        protected override void CreateButtons()
        {

            GestureButton gbutton;

            //start - continue
            gbutton = new GestureButton(_menuButtonsGO[0], OnClickContinue);
            // Continue is enabled only when save data exists and level one is open in it. The &&
            // short-circuits, so GetSaveGameData is not read when no save exists.
            gbutton.SetActivate(SaveGameController.Instance.SaveGameDataExists() && SaveGameController.Instance.GetSaveGameData().IsLevelOpen(Controllers.Game.LevelManager.Levels.Lvl01));
            gbutton.SetLabel(Lang.Transl("Continue").ToUpper());
            // Active reflects the SetActivate call just above, so a disabled Continue gets the
            // not-available label colours instead of green and blue.
            if (gbutton.Active)
            {
                gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            }
            else
            {
                gbutton.SetLabelColors(GuiTextNA, GuiTextNABG);
            }
            _menuButtons.Add(gbutton);
            //new game
            gbutton = new GestureButton(_menuButtonsGO[1], OnClickStart);
            gbutton.SetLabel(Lang.Transl("New game").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);
            //options
            gbutton = new GestureButton(_menuButtonsGO[2], OnClickOptions);
            gbutton.SetLabel(Lang.Transl("Options").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);
            //quit
            gbutton = new GestureButton(_menuButtonsGO[3], OnClickQuit);
            gbutton.SetLabel(Lang.Transl("Quit").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);
         
            // Quit is also stored as the back button, so whatever the base class does for back
            // goes through OnClickQuit.
            _backButton = gbutton;

            buttonsCreated = true;

            UpdateMenu();
        }
        

		protected override void OnShow()
        {
            // The guard keeps buttons from being added to _menuButtons a second time when the menu
            // is shown again.
            if (!buttonsCreated)
            {
                CreateButtons();
            }
		}

        private void OnClickContinue()
		{
			Gui.ShowScreen(ScreenType.BoardSceeen, null,true);
            // Passes null so that no menu context is kept once the board screen is shown.
            MenuInputManager.Instance.SetMenuContext(null);
        }

        private void OnClickStart()
        {
            Controllers.Engine.GameStartController.Instance.CheckSavegameAndStartNewGame();
        }

		private void OnClickOptions()
		{
			Gui.TitleScrn.ShowOptions();
		}

		private void OnClickQuit()
		{
			// Opens the quit popup instead of quitting at once.
			Gui.TitleScrn.quitPopUp.Show();
		}
	}
}
