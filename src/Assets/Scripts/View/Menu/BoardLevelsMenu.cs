/*
 * Drives the level select board: twenty level buttons and a hidden back button, each level button
 * mapped to a LevelManager level. On show it takes menu input, enables only levels the save data
 * reports open, reselects the level stored as CurrentLevelNum, passes that level's saved score and
 * time to the board screen and shows up to four characters who completed each level. Choosing a
 * level writes it to the app's entry point, reseeds the game, stores its number in the save and
 * opens the character menu; back returns to the title screen. Level numbers are one-based, so
 * button position p is level p + 1 throughout.
 */
using System.Collections.Generic;
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.View.Menu
{
	public class BoardLevelsMenu : MenuContext
	{
		/// <summary>
		/// Number of level buttons, positions 0 to 19; the back button comes after them at position
		/// 20.
		/// </summary>
		private const int VISIBLE_LEVEL_COUNT = 20;
		private int page;
		/// <summary>
		/// Keys 1 to 20 are level numbers shared with the save data (CurrentLevelNum,
		/// FindLevelData); each equals its button position plus one, and the order filled in
		/// CreateButtons is display order, not enum order.
		/// </summary>
		private Dictionary<int, LevelManager.Levels> levelList = new Dictionary<int, LevelManager.Levels>();

		public BoardLevelsMenu()
		{
		}

		public override void PreInit()
		{
			SetBundlPrefab("menu", "BoardLevelsMenu");
		}

		protected override void CreateButtons()
		{
			GestureButton guestureButton = new GestureButton(_menuButtonsGO[0], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton);

			GestureButton guestureButton2 = new GestureButton(_menuButtonsGO[1], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton2);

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

			GestureButton guestureButton8 = new GestureButton(_menuButtonsGO[7], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton8);

			GestureButton guestureButton9 = new GestureButton(_menuButtonsGO[8], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton9);

			GestureButton guestureButton12 = new GestureButton(_menuButtonsGO[9], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton12);

			GestureButton guestureButton13 = new GestureButton(_menuButtonsGO[10], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton13);

			GestureButton guestureButton14 = new GestureButton(_menuButtonsGO[11], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton14);

			GestureButton guestureButton16 = new GestureButton(_menuButtonsGO[12], new System.Action(OnClickStart), null, null);
			// Position 12, level 13, is created disabled and hidden; CheckCompletedLevels disables
			// it again after applying the save data.
			guestureButton16.SetActivate(false);
			guestureButton16.SetVisible(false);
			_menuButtons.Add(guestureButton16);

			GestureButton guestureButton17 = new GestureButton(_menuButtonsGO[13], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton17);

			GestureButton guestureButton18 = new GestureButton(_menuButtonsGO[14], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton18);

			GestureButton guestureButton19 = new GestureButton(_menuButtonsGO[15], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton19);

			GestureButton guestureButton20 = new GestureButton(_menuButtonsGO[16], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton20);

			GestureButton guestureButton21 = new GestureButton(_menuButtonsGO[17], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton21);

			GestureButton guestureButton22 = new GestureButton(_menuButtonsGO[18], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton22);

			GestureButton guestureButton23 = new GestureButton(_menuButtonsGO[19], new System.Action(OnClickStart), null, null);
			_menuButtons.Add(guestureButton23);

			// Position 20 returns to the title screen and stays invisible, acting only as the
			// menu's back action.
			GestureButton guestureButton24 = new GestureButton(_menuButtonsGO[20], new System.Action(OnClickBack), null, null);
			_menuButtons.Add(guestureButton24);
			guestureButton24.Visible = false;
			_backButton = guestureButton24;

			buttonsCreated = true;

			// Dictionary.Add throws on a repeated key, so CreateButtons must run only once; OnShow
			// guards it with buttonsCreated.
			levelList.Add(1, LevelManager.Levels.Lvl01);
			levelList.Add(2, LevelManager.Levels.Lvl03Rancho);
			levelList.Add(3, LevelManager.Levels.Lvl05Vegas);
			levelList.Add(4, LevelManager.Levels.Lvl02Neon);
			levelList.Add(5, LevelManager.Levels.DevLvl06Yacht);
			levelList.Add(6, LevelManager.Levels.DevLvl07Miami);
			levelList.Add(7, LevelManager.Levels.DevLv010Bus);
			levelList.Add(8, LevelManager.Levels.Lvl04SawmillP);
			levelList.Add(9, LevelManager.Levels.Lvl02Roof);
			levelList.Add(10, LevelManager.Levels.DevLv09Halloween);
			levelList.Add(11, LevelManager.Levels.DevLv011Campus);
			levelList.Add(12, LevelManager.Levels.DevLv012Metro);
			levelList.Add(13, LevelManager.Levels.DevLvl01Dirt);
			levelList.Add(14, LevelManager.Levels.DevLv012MetroBonus);
			levelList.Add(15, LevelManager.Levels.Lvl02NeonBonus);
			levelList.Add(16, LevelManager.Levels.Lvl04SawmillBonus);
			levelList.Add(17, LevelManager.Levels.Lvl05VegasBonus);
			levelList.Add(18, LevelManager.Levels.DevLvl06YachtBonus);
			levelList.Add(19, LevelManager.Levels.Lvl01Bonus);
			levelList.Add(20, LevelManager.Levels.DevLv09HalloweenBonus);
			UpdateMenu(false);
		}

		override protected void OnShow()
		{
			if(!buttonsCreated)
			{
				CreateButtons();
			}
			MenuInputManager.Instance.SetMenuContext(this);
			// The score and time shown are for whichever button is selected after
			// SetLevelFromSaveGame runs, so these calls keep this order.
			CheckCompletedLevels();
			SetLevelFromSaveGame();
			UpdateScoreAndTime();
			ShowPlayerTypesWhoCompletedLevel();
		}

		private void CheckCompletedLevels()
		{
			var saveData = SaveGameController.Instance.GetSaveGameData();

			var i = 0;
			for(int levelId = 1; levelId <= VISIBLE_LEVEL_COUNT; levelId++)
			{
				i = levelId - 1;
			
					// Needs every key from 1 to 20, which CreateButtons adds; button levelId - 1
					// is enabled only when the save reports that level open.
					bool levelOpen = saveData.IsLevelOpen(levelList[levelId]);
					_menuButtons[levelId-1].SetActivate(levelOpen);
			}
			// Overrides whatever the save says for position 12, keeping level 13 unselectable.
			_menuButtons[12].SetActivate(false);
		}

		private void OnClickStart()
		{
			// Stores the level before the character menu opens, so the save already holds the new
			// CurrentLevelNum when BoardItemsMenu checks it.
			GetLevelFromActiveMenu();
			Gui.BoardScrn.SelectItemsMenu();
		}

		private void OnClickBack()
		{
			Gui.ShowScreen(Gui.ScreenType.TitleScreen);
		}

		public void GetLevelFromActiveMenu()
		{
			// Counting starts at 1 so the result matches levelList keys directly. Example: the
			// button at position 4 gives 5, DevLvl06Yacht. With nothing selected the value stays
			// 1, Lvl01; the back button gives 21, which has no entry.
			int i = 1;
			int activeIndex = 1;
			foreach(var item in _menuButtons)
			{
				if (item.Selected)
				{
					activeIndex = i;
					break;	
				}
				i++;
			}

			// Only a listed level reseeds the game and updates the save; the fallback sets Lvl01
			// without touching the save.
			if (levelList.ContainsKey(activeIndex))
			{
				AppLoaderMainMenu.enterPoint.Level = levelList[activeIndex];
				GameController.RandomizeGameSeed();
				// Both numbers get the same level and are written together by Save.
				SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = activeIndex;
				SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = activeIndex;
				SaveGameController.Instance.Save();
			}
			else
			{
				AppLoaderMainMenu.enterPoint.Level = LevelManager.Levels.Lvl01;
			}
		}

		public void SetLevelFromSaveGame()
		{
			DeselectButtons();
			// i is incremented before the comparison, making it one-based like CurrentLevelNum;
			// the matching button is highlighted and its position, i - 1, becomes the active
			// index.
			int i = 0;
				foreach(var item in _menuButtons)
				{
					i++;
                if(SaveGameController.Instance.GetSaveGameData().CurrentLevelNum == i)
					{
						item.MouseOver();
						UpdateActiveButtonIndex(i - 1);
						ScrollFro(i++);
						
				}
			}
		}

		/// <summary>
		/// Both scroll hooks are empty, so moving through this menu never scrolls it.
		/// </summary>
		protected override void ScrollTo(int index)
		{
		}

		protected override void ScrollFro(int index)
		{
		}

		private void UpdateScoreAndTime()
		{
			// Same one-based scan as GetLevelFromActiveMenu; with no selection it reads level 1.
			var i = 1;
			var activeIndex = 1;
			foreach(var item in _menuButtons)
			{
				if (item.Selected)
				{
					activeIndex = i;
					break;	
				}
				i++;
			}

			var saveData = SaveGameController.Instance.GetSaveGameData();
			var levelData = saveData.FindLevelData(activeIndex);
			// Without saved data for the level, the board keeps whatever score and time it showed
			// before.
			if (levelData != null)
			{
				Gui.BoardScrn.UpdateScoreAndTime(levelData.Score, levelData.Time);
			}
			
		}

		private void ShowPlayerTypesWhoCompletedLevel()
		{
			var i = 0;
			var saveData = SaveGameController.Instance.GetSaveGameData();
			for(int levelId = 1; levelId <= VISIBLE_LEVEL_COUNT; levelId++)
			{
				string name;
				i = levelId - 1;
				var animators = new tk2dSpriteAnimator[4];
				// Slots are looked up under each level button's LevelMenuPlayerContainer child;
				// buttons without one are skipped.
				var container = GOManager.GetChildByName(_menuButtonsGO[i], "LevelMenuPlayerContainer");
				if (container == null)
				{
					continue;
				}
				// The container is switched on before the save lookups, so a level with no data or
				// no list keeps its container visible with its slots left as they were.
				container.SetActive(true);
				var levelData = saveData.FindLevelData(levelId);
				if (levelData == null)
				{
					continue;
				}
				// Only the first four characters can be shown, one per slot from Player0 to
				// Player3.
				var playerList = levelData.GetUniqueCompletedWithCharacterList();
				if (playerList == null)
				{
					continue;
				}
				name = "Player0";
				var playerGoChild0 = GOManager.GetChildByName(container, name);
				animators[0] = playerGoChild0.GetComponent<tk2dSpriteAnimator>();
				// Each slot is hidden first and shown only if the list reaches its index; the clip
				// named after the character's enum name plays only if the animator has it,
				// otherwise the slot appears without a new clip. Example: a list of two leaves
				// Player2 and Player3 hidden.
				animators[0].gameObject.SetActive(false);
				if (playerList.Count > 0)
				{
					if (animators[0].GetClipByName(playerList[0].ToString()) != null)
					{
						animators[0].Play(playerList[0].ToString());
					}
					animators[0].gameObject.SetActive(true);
				}

				name = "Player1";
				var playerGoChild1 = GOManager.GetChildByName(container, name);
				animators[1] = playerGoChild1.GetComponent<tk2dSpriteAnimator>();
				animators[1].gameObject.SetActive(false);
				if (playerList.Count > 1)
				{
					if (animators[1].GetClipByName(playerList[1].ToString()) != null)
					{
						animators[1].Play(playerList[1].ToString());
					}
					animators[1].gameObject.SetActive(true);
				}

				name = "Player2";
				var playerGoChild2 = GOManager.GetChildByName(container, name);
				animators[2] = playerGoChild2.GetComponent<tk2dSpriteAnimator>();
				animators[2].gameObject.SetActive(false);
				if (playerList.Count > 2)
				{
					if (animators[2].GetClipByName(playerList[2].ToString()) != null)
					{
						animators[2].Play(playerList[2].ToString());
					}
					animators[2].gameObject.SetActive(true);
				}

				name = "Player3";
				var playerGoChild3 = GOManager.GetChildByName(container, name);
				animators[3] = playerGoChild3.GetComponent<tk2dSpriteAnimator>();
				animators[3].gameObject.SetActive(false);
				if (playerList.Count > 3)
				{
					if (animators[3].GetClipByName(playerList[3].ToString()) != null)
					{
						animators[3].Play(playerList[3].ToString());
					}
					animators[3].gameObject.SetActive(true);
				}

			}
		}
	}
}
