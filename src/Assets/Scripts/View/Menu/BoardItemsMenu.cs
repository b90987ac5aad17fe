/*
 * Runs the character picker shown after a level is chosen: five selectable character buttons, each
 * tied to a player type, plus hidden forward and back buttons. CreateButtons builds the buttons
 * and fills two lookup tables. OnShow enables only the characters the save data marks as open. The
 * selected button's position is turned into a player type both for starting the game and for the
 * description text. Starting records the type in GameController, fades the main menu music and
 * switches to the game screen; going back hands input to the levels menu.
 */
using System.Collections.Generic;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using UnityEngine;
using Assets.Scripts.Controllers.Game.SaveGame;

namespace Assets.Scripts.View.Menu
{
	public class BoardItemsMenu : MenuContext
	{
		/// <summary>
		/// Keys are positions in _menuButtons, not character numbers: positions 2 to 6 are the
		/// character buttons, while 0 and 1 (hidden forward and back) have no entry.
		/// </summary>
		private Dictionary<int, NpcStatusData.PlayerTypeE> itemList = new Dictionary<int, NpcStatusData.PlayerTypeE>();
		/// <summary>
		/// Descriptions are translated and uppercased once, when the buttons are built, so they use
		/// the language active at that moment.
		/// </summary>
		private Dictionary<NpcStatusData.PlayerTypeE, string> description = new Dictionary<NpcStatusData.PlayerTypeE, string>();

		public BoardItemsMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "BoardItemsMenu");
		}

		protected override void CreateButtons()
		{
			// Position 0 is hidden but still starts the game, serving as the menu's forward
			// action.
			GestureButton guestureButton = new GestureButton(_menuButtonsGO[0], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton);
			guestureButton.Visible = false;
			_forvardButton = guestureButton;

			GestureButton guestureButton2 = new GestureButton(_menuButtonsGO[1], new System.Action(OnClickBack), null, null);
			_menuButtons.Add(guestureButton2);
			guestureButton2.Visible = false;
			_backButton = guestureButton2;

			GestureButton guestureButton3 = new GestureButton(_menuButtonsGO[2], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton3);

			GestureButton guestureButton4 = new GestureButton(_menuButtonsGO[3], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton4);

			GestureButton guestureButton5 = new GestureButton(_menuButtonsGO[4], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton5);

			GestureButton guestureButton6 = new GestureButton(_menuButtonsGO[5], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton6);

			GestureButton guestureButton7 = new GestureButton(_menuButtonsGO[6], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton7);

			buttonsCreated = true;


			// Dictionary.Add throws on a repeated key, so this method must run only once; OnShow
			// relies on buttonsCreated for that.
			itemList.Add(2, NpcStatusData.PlayerTypeE.Common);
			itemList.Add(3, NpcStatusData.PlayerTypeE.Policeman);
			itemList.Add(4, NpcStatusData.PlayerTypeE.Ninja);
			itemList.Add(5, NpcStatusData.PlayerTypeE.Girl);
			itemList.Add(6, NpcStatusData.PlayerTypeE.Woodman);

			description.Add(NpcStatusData.PlayerTypeE.Common, Lang.Transl("a guy trying to get some sleep").ToUpper());
			description.Add(NpcStatusData.PlayerTypeE.Policeman, Lang.Transl("bears dead body without suspicion, can't use traps").ToUpper());
			description.Add(NpcStatusData.PlayerTypeE.Ninja, Lang.Transl("shouldn't be seen, has stealth ability and smoke grenade").ToUpper());
			description.Add(NpcStatusData.PlayerTypeE.Girl, Lang.Transl("should kick and kill").ToUpper());
			description.Add(NpcStatusData.PlayerTypeE.Woodman, Lang.Transl("may start massacre").ToUpper());
		}

		override protected void OnShow()
		{
			if(!buttonsCreated)
			{
				CreateButtons();
			}
			UpdateItemsMenu();
			SelectFirstActive();
		}

		private void UpdateItemsMenu()
		{
			var saveData = SaveGameController.Instance.GetSaveGameData();

			// Common is always enabled here; the other four follow the save data's open-character
			// checks.
			_menuButtons[2].SetActivate(true);
			_menuButtons[3].SetActivate(saveData.IsOpenCharacter(itemList[3]));
			_menuButtons[4].SetActivate(saveData.IsOpenCharacter(itemList[4]));
			_menuButtons[5].SetActivate(saveData.IsOpenCharacter(itemList[5]));
			_menuButtons[6].SetActivate(saveData.IsOpenCharacter(itemList[6]));

			// CurrentLevelNum 6 is the sixth entry of the levels menu (DevLvl07Miami); for it the
			// unlock state is overridden and only position 5, Girl, stays selectable.
			if(saveData.CurrentLevelNum == 6)
			{
				_menuButtons[2].SetActivate(false);
				_menuButtons[3].SetActivate(false);
				_menuButtons[4].SetActivate(false);
				_menuButtons[5].SetActivate(true);
				_menuButtons[6].SetActivate(false);


			}
		}

		private void OnClickStart()
		{

			GameController.CurrentPlayerType = GetItemFromActiveMenu();
			AudioController.Instance.FadeOutChannel(AudioController.Instance.M_MAIN_MENU);
			Gui.ShowScreen(Gui.ScreenType.GameScreen);
		}

		private void OnClickBack()
		{
			MenuInputManager.Instance.SetMenuContext(Gui.BoardScrn.boardLevelsMenu);
			Gui.BoardScrn.DisableItemsContainer();
			Hide();
		}

		public NpcStatusData.PlayerTypeE GetItemFromActiveMenu()
		{
			// Scans for the first selected button. If none is selected, activeIndex stays 0, which
			// has no entry, so the result falls back to Common, as it also does for the hidden
			// positions 0 and 1. Example: the button at position 4 gives Ninja.
			int i = 0;
			int activeIndex = 0;
			foreach(var item in _menuButtons)
			{
				if (item.Selected)
				{
					activeIndex = i;
					break;	
				}
				i++;
			}

			if (itemList.ContainsKey(activeIndex))
			{
				
				return itemList[activeIndex];
			}
			return NpcStatusData.PlayerTypeE.Common;
		}

		public string GetDescritionFromPlayerType()
		{
			// Every result of GetItemFromActiveMenu, including the Common fallback, is a key in
			// description, so this lookup finds an entry once CreateButtons has run.
			return description[GetItemFromActiveMenu()];
		}
	}
}
