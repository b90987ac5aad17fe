/*
 * Builds the main pause list of Resume, Restart, Options, Controls and Quit, once per instance on
 * the first show. Most buttons call into Gui.GamePauseScrn. Quit goes through the parent screen
 * set by SetParentScreen. Restart hides the pause screen, clears menu input and reloads the level.
 */
using System;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.View.Menu
{
	public class GamePauseScreenMenu : MenuContext
	{
		public GamePauseScreenMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "GamePauseScreenMenu");
		}

		protected override void CreateButtons()
		{
			// Buttons are added to _menuButtons in on-screen order, from object 0 to 4, and all
			// share the same normal and active colours.
			GestureButton gestureButton = new GestureButton(_menuButtonsGO[0], OnClickContinue, null, null);
			gestureButton.SetLabel(Lang.Transl("Resume").ToUpper());
			gestureButton.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton);
			GestureButton gestureButton2 = new GestureButton(_menuButtonsGO[1], OnClickRestart, null, null);
			gestureButton2.SetLabel(Lang.Transl("Restart").ToUpper());
			gestureButton2.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton2.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton2);
			GestureButton gestureButton3 = new GestureButton(_menuButtonsGO[2], OnClickOptions, null, null);
			gestureButton3.SetLabel(Lang.Transl("Options").ToUpper());
			gestureButton3.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton3.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton3);
			GestureButton controlsButton = new GestureButton(_menuButtonsGO[3], OnClickControls, null, null);
			controlsButton.SetLabel(Lang.Transl("Controls").ToUpper());
			controlsButton.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			controlsButton.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(controlsButton);
			GestureButton gestureButton4 = new GestureButton(_menuButtonsGO[4], OnClickQuit, null, null);
			gestureButton4.SetLabel(Lang.Transl("Quit").ToUpper());
			gestureButton4.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton4.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton4);
			buttonsCreated = true;
			UpdateMenu(false);
		}

		/// <summary>
		/// Must be called before Quit is clicked, because OnClickQuit reads parent.quitPopUp.
		/// </summary>
		public void SetParentScreen(GamePauseScreen par)
		{
			parent = par;
		}

		/// <summary>
		/// Unlike the other menus here, OnShow does not register with MenuInputManager; it only
		/// builds the buttons.
		/// </summary>
		protected override void OnShow()
		{
			if (!buttonsCreated)
			{
				CreateButtons();
			}
		}

		/// <summary>
		/// Static, so it needs no instance and acts on the global pause screen.
		/// </summary>
		public static void OnClickContinue()
		{
            Gui.GamePauseScrn.Continue();
		}

		private void OnClickControls()
		{
			Gui.GamePauseScrn.ShowControls();
		}

		private void OnClickOptions()
		{
			Gui.GamePauseScrn.ShowOptions();
		}

		private void OnClickQuit()
		{
			parent.quitPopUp.Show();
		}
			
		private void OnClickRestart()
		{
			// Hides the pause screen and clears the menu context first, so no menu holds input
			// while ReloadLevel runs.
			Gui.GamePauseScrn.Hide();
			MenuInputManager.Instance.SetMenuContext(null);
			GameController.Instance.ReloadLevel(false);
		}

		private GamePauseScreen parent;
	}
}
