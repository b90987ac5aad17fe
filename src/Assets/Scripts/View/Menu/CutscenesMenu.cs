/*
 * Shows a title-screen menu of fourteen cutscenes plus a Back button, built once from button
 * objects the menu prefab supplies. Showing it builds the buttons on first use, resets the
 * selection, hides the options menu and routes menu input here. Choosing a cutscene stores its
 * enum value in EnterPointCutscene.Cutscene and asks GameController to play it from the menu.
 * Every cutscene after the first is greyed out and deactivated unless the save data marks the
 * level with the same number as open. Back hides this menu and shows the options menu again.
 */
using System;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Cutscene;

namespace Assets.Scripts.View.Menu
{
	public class CutscenesMenu : MenuContext
	{
		public CutscenesMenu()
		{
		}

		public override void PreInit()
		{
			// The prefab must supply at least fifteen button objects, since CreateButtons reads
			// indices 0 to 14 of _menuButtonsGO.
			SetBundlPrefab("menu", "CutscenesMenu");
		}

		protected override void OnShow()
		{
			// buttonsCreated limits construction to once per menu instance, so labels and lock
			// states are set at the first show and are not checked again here while this instance
			// lives.
			if (!buttonsCreated)
			{
				CreateButtons();
			}
			// Selection is cleared first and then the first active button is selected, so each
			// visit starts from a fresh highlight; button 0 is never locked here, so it stays a
			// candidate.
			DeselectButtons();
			SelectFirstActive();
			// OnClickBack shows the options menu again, so the two menus take turns on screen.
			Gui.TitleScrn.optionsMenu.Hide();
			MenuInputManager.Instance.SetMenuContext(this);
			UpdateMenu(false);
		}

		protected override void CreateButtons()
		{
			// Each cutscene button i pairs _menuButtonsGO[i] with OnClickCut i and goes into
			// _cutButtons[i], and _menuButtons receives them in the same order, with Back appended
			// last at object 14. Only the first of the three callback slots is used. Button 0 gets
			// no lock check, so the intro can always be chosen.
			_cutButtons[0] = new GestureButton(_menuButtonsGO[0], OnClickCut0, null, null);
			_cutButtons[0].SetLabel(Lang.Transl("Intro").ToUpper());
			_cutButtons[0].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[0]);
			_cutButtons[1] = new GestureButton(_menuButtonsGO[1], OnClickCut1, null, null);
			_cutButtons[1].SetLabel(Lang.Transl("First").ToUpper());
			_cutButtons[1].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[1]);
	        // The button index doubles as the level number: button 5 stays enabled only when
	        // IsLevelOpen(5) is true, and otherwise it is deactivated and redrawn in the
	        // unavailable colours. The lock runs after SetLabelColors so the grey colours replace
	        // the normal ones.
	        CheckLockButton(CheckOpenLevel(1), _cutButtons[1]);
			_cutButtons[2] = new GestureButton(_menuButtonsGO[2], OnClickCut2, null, null);
			_cutButtons[2].SetLabel(Lang.Transl("Bikers").ToUpper());
			_cutButtons[2].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[2]);
	        CheckLockButton(CheckOpenLevel(2), _cutButtons[2]);
	        _cutButtons[3] = new GestureButton(_menuButtonsGO[3], OnClickCut3, null, null);
			_cutButtons[3].SetLabel(Lang.Transl("Vegas").ToUpper());
			_cutButtons[3].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[3]);
	        CheckLockButton(CheckOpenLevel(3), _cutButtons[3]);
	        _cutButtons[4] = new GestureButton(_menuButtonsGO[4], OnClickCut4, null, null);
			_cutButtons[4].SetLabel(Lang.Transl("Walk").ToUpper());
			_cutButtons[4].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[4]);
	        CheckLockButton(CheckOpenLevel(4), _cutButtons[4]);
	        _cutButtons[5] = new GestureButton(_menuButtonsGO[5], OnClickCut5, null, null);
			_cutButtons[5].SetLabel(Lang.Transl("Road").ToUpper());
			_cutButtons[5].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[5]);
	        CheckLockButton(CheckOpenLevel(5), _cutButtons[5]);
	        _cutButtons[6] = new GestureButton(_menuButtonsGO[6], OnClickCut6, null, null);
			_cutButtons[6].SetLabel(Lang.Transl("Yatch").ToUpper());
			_cutButtons[6].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[6]);
	        CheckLockButton(CheckOpenLevel(6), _cutButtons[6]);
	        _cutButtons[7] = new GestureButton(_menuButtonsGO[7], OnClickCut7, null, null);
			_cutButtons[7].SetLabel(Lang.Transl("Bus").ToUpper());
			_cutButtons[7].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[7]);
	        CheckLockButton(CheckOpenLevel(7), _cutButtons[7]);
	        _cutButtons[8] = new GestureButton(_menuButtonsGO[8], OnClickCut8, null, null);
			_cutButtons[8].SetLabel(Lang.Transl("Forest").ToUpper());
			_cutButtons[8].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[8]);
	        CheckLockButton(CheckOpenLevel(8), _cutButtons[8]);
	        _cutButtons[9] = new GestureButton(_menuButtonsGO[9], OnClickCut9, null, null);
			_cutButtons[9].SetLabel(Lang.Transl("Ambulance").ToUpper());
			_cutButtons[9].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[9]);
	        CheckLockButton(CheckOpenLevel(9), _cutButtons[9]);
	        _cutButtons[10] = new GestureButton(_menuButtonsGO[10], OnClickCut10, null, null);
			_cutButtons[10].SetLabel(Lang.Transl("Halloween").ToUpper());
			_cutButtons[10].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[10]);
	        CheckLockButton(CheckOpenLevel(10), _cutButtons[10]);
	        _cutButtons[11] = new GestureButton(_menuButtonsGO[11], OnClickCut11, null, null);
			_cutButtons[11].SetLabel(Lang.Transl("Drugged").ToUpper());
			_cutButtons[11].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[11]);
	        CheckLockButton(CheckOpenLevel(11), _cutButtons[11]);
	        _cutButtons[12] = new GestureButton(_menuButtonsGO[12], OnClickCut12, null, null);
			_cutButtons[12].SetLabel(Lang.Transl("Campus").ToUpper());
			_cutButtons[12].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[12]);
	        CheckLockButton(CheckOpenLevel(12), _cutButtons[12]);
	        _cutButtons[13] = new GestureButton(_menuButtonsGO[13], OnClickCut13, null, null);
			_cutButtons[13].SetLabel(Lang.Transl("Underground").ToUpper());
			_cutButtons[13].SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(_cutButtons[13]);
	        CheckLockButton(CheckOpenLevel(13), _cutButtons[13]);
		    // Back is kept out of _cutButtons and stored as _backButton as well as in
		    // _menuButtons.
		    GestureButton gestureButton = new GestureButton(_menuButtonsGO[14], OnClickBack, null, null);
			gestureButton.SetLabel(Lang.Transl("Back").ToUpper());
			gestureButton.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
			_menuButtons.Add(gestureButton);
		    _backButton = gestureButton;
			// Set only after every button exists, so later shows skip CreateButtons.
			buttonsCreated = true;
		}

	    /// <summary>
	    /// Each handler picks one CutscenesEn value. It writes the static field before calling
	    /// CutsceneFromMenu, so the choice is already stored when that call runs.
	    /// </summary>
	    private void OnClickCut0()
	    {
	        EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Intro;
            GameController.Instance.CutsceneFromMenu();
	    }
	    private void OnClickCut1()
		{
            EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.FirstMurder;
			GameController.Instance.CutsceneFromMenu();
		}

	    private void OnClickCut2()
		{
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.BikersRide;
			GameController.Instance.CutsceneFromMenu();
		}

	    private void OnClickCut3()
	    {
	        EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.BusToVegas;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut4()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.PavementWalk;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut5()
	    {
	        EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.RoadAccident;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut6()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.SinkingYacht;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut7()
	    {
	        EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.PartyBus;
            GameController.Instance.CutsceneFromMenu();
	    }
		
	    private void OnClickCut8()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.ForestCrash;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut9()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.AmbulanceTrip;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut10()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Halloween;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut11()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Drugged;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut12()
	    {
			EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Campus;
            GameController.Instance.CutsceneFromMenu();
	    }

	    private void OnClickCut13()
	    {
	        EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Underground;
            GameController.Instance.CutsceneFromMenu();
	    }

			
		/// <summary>
		/// Clears the highlight in this menu's own buttons and then in every submenu in
		/// _submenuList; this class adds no submenus itself.
		/// </summary>
		public override void DeselectButtons()
		{
			base.DeselectButtons();
			_submenuList.ForEach(delegate(SubmenuContext e)
			{
				e.DeselectButtons();
			});

		}

	    /// <summary>
	    /// Holds the fourteen cutscene buttons at indices 0 to 13, which match OnClickCut0 to
	    /// OnClickCut13 and the level numbers passed to CheckOpenLevel; Back is not stored here.
	    /// </summary>
	    private GestureButton[] _cutButtons = new GestureButton[14];

	    /// <summary>
	    /// Clears the highlight, hides this menu and shows the options menu that OnShow hid.
	    /// </summary>
	    private void OnClickBack()
		{
			DeselectButtons();
			Gui.TitleScrn.cutsceneMenu.Hide();
			Gui.TitleScrn.optionsMenu.Show();
		}

		/// <summary>
		/// Returns false when no save exists. The &amp;&amp; stops early, so GetSaveGameData is
		/// called only after SaveGameDataExists returns true; with no save, every button from 1 to
		/// 13 is locked.
		/// </summary>
		bool CheckOpenLevel(int level)
	    {
	        return SaveGameController.Instance.SaveGameDataExists() && SaveGameController.Instance.GetSaveGameData().IsLevelOpen(level);
	    }

		/// <summary>
		/// Only ever locks: an open level leaves the button as it is, with the green and blue
		/// colours and the active state set earlier. The parameter shares its name with the field
		/// but refers to the single button passed in.
		/// </summary>
		private void CheckLockButton(bool isOpen, GestureButton _cutButtons)
		{
			if(!isOpen)
			{
				_cutButtons.SetActivate(false);	
				_cutButtons.SetLabelColors(Gui.GuiTextNA, Gui.GuiTextNABG);
			}
		}
	}
}
