/*
 * Shows the pause screen's options list: Music, Audio Options and Voiceover rows, each backed by a
 * submenu built on that row's own button object, plus Back. Clicking a row hands input to its
 * submenu through MenuInputManager and selects the submenu's buttons. Back clears the highlights
 * in the menu and in all three submenus, then asks the pause screen to hide its options.
 */
using System;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.View.Menu
{
	public class GamePauseOptionsMenu : MenuContext
	{
		public GamePauseOptionsMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "GamePauseOptionsMenu");
		}

		protected override void OnShow()
		{
			// Buttons and submenus are built once per instance, but this menu registers itself
			// with MenuInputManager on every show.
			if (!buttonsCreated)
			{
				CreateButtons();
			}
			MenuInputManager.Instance.SetMenuContext(this);
			// On the first show UpdateMenu runs twice, once at the end of CreateButtons and once
			// here.
			UpdateMenu(false);
		}

		protected override void CreateButtons()
		{
			// Each submenu is built on the same object as its row button and added to
			// _submenuList, which DeselectButtons walks. The row handlers go in the second
			// callback slot, while Back uses the first.
			music = new MusicSubmenu(_menuButtonsGO[0]);
			_submenuList.Add(music);
			GestureButton gestureButton = new GestureButton(_menuButtonsGO[0], null, OnClickMusicOption, null);
			gestureButton.SetLabel(Lang.Transl("Music").ToUpper());
			gestureButton.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton);
			sound = new SoundSubmenu(_menuButtonsGO[1]);
			_submenuList.Add(sound);
			GestureButton gestureButton2 = new GestureButton(_menuButtonsGO[1], null, OnClickSoundOption, null);
			gestureButton2.SetLabel(Lang.Transl("Audio Options").ToUpper());
			gestureButton2.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton2.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton2);
			voiceover = new VoiceoverSubmenu(_menuButtonsGO[2]);
			_submenuList.Add(voiceover);
			GestureButton gestureButton3 = new GestureButton(_menuButtonsGO[2], null, OnClickVoiceoverOption, null);
			gestureButton3.SetLabel(Lang.Transl("Voiceover").ToUpper());
			gestureButton3.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton3.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton3);
			// Back sits at object 3, after the three option rows, and is also stored as
			// _backButton.
			GestureButton gestureButton4 = new GestureButton(_menuButtonsGO[3], OnClickBack, null, null);
			gestureButton4.SetLabel(Lang.Transl("Back").ToUpper());
			gestureButton4.SetLabelColors(Gui.GuiGamePauseMenu, Gui.GuiGamePauseMenuShadow);
			gestureButton4.SetActiveLabelColors(Gui.GuiPupUpRedShadow, Gui.GuiGamePauseMenuActiveShadow);
			_menuButtons.Add(gestureButton4);
			_backButton = gestureButton4;
			buttonsCreated = true;
			UpdateMenu(false);
		}

		private void OnClickControls()
		{
			Gui.TitleScrn.controlsMenu.Show();
			Gui.TitleScrn.optionsMenu.Hide();
		}

		private void OnClickGameOptions()
		{
		}

		private void OnClickVideoOptions()
		{
		}

		private void OnClickAudioOptions()
		{
		}

		private void OnClickAchievements()
		{
			Gui.TitleScrn.achievementsMenu.Show();
			Gui.TitleScrn.optionsMenu.Hide();
		}

		private void OnClickCredits()
		{
			Gui.TitleScrn.creditsMenu.Show();
			Gui.TitleScrn.optionsMenu.Hide();
		}

		private void OnClickBack()
		{
			// DeselectButtons also walks the submenus, so no submenu keeps a highlight after the
			// options close.
			DeselectButtons();
			Gui.GamePauseScrn.HideOptions();
		}

		public override void DeselectButtons()
		{
			base.DeselectButtons();
			_submenuList.ForEach(delegate(SubmenuContext e)
			{
				e.DeselectButtons();
			});
		}

		private void OnClickResolution()
		{
		}

		private void OnClickFullscreen()
		{
		}

		private void OnClickMusicOption()
		{
			// Input is redirected to the submenu before its buttons are selected, so the
			// highlighted submenu is the one receiving input.
			MenuInputManager.Instance.SetSubmenuContext(music);
			music.SelectButtons();
		}

		private void OnClickSoundOption()
		{
			MenuInputManager.Instance.SetSubmenuContext(sound);
			sound.SelectButtons();
		}

		private void OnClickVoiceoverOption()
		{
			MenuInputManager.Instance.SetSubmenuContext(voiceover);
			voiceover.SelectButtons();
		}

		/// <summary>
		/// Kept from CreateButtons so the row handlers pass SetSubmenuContext the same instance
		/// that _submenuList holds for deselection.
		/// </summary>
		private SubmenuContext music;

		private SubmenuContext sound;

		private SubmenuContext voiceover;
	}
}
