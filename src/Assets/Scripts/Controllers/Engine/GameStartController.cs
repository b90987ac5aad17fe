/*
 * Starts a new game from the title screen. It either asks the player before overwriting a save
 * that has progress, or makes sure fresh save data exists and then runs a shared start sequence.
 * That sequence resets the level counters, saves, and loads the "cutscene" scene to play the
 * intro. Both public entry points make sure save data exists before StartNewGame reads it.
 */
using static App.View.Gui;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Npc;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class GameStartController
    {
        private static GameStartController instance = new GameStartController();

        public static GameStartController Instance
        {
            get
            {
                return instance;
            }
        }

        public void CheckSavegameAndStartNewGame()
        {
            // A save counts as having progress only when it exists and Lvl01 is open in it; in
            // that case the choice is left to the overwrite popup and nothing else happens here.
            if (SaveGameController.Instance.SaveGameDataExists() &&
                SaveGameController.Instance.GetSaveGameData().IsLevelOpen(LevelManager.Levels.Lvl01))
            {
                //show popup
                TitleScrn.rewriteSaveGamePopUp.Show();
            }
            else
            {
                // Reached when there is no save or when Lvl01 is not open in it, so an existing
                // save without that progress is replaced by new data without asking.
                SaveGameController.Instance.CreateNewSaveGameData();
                StartNewGame();

            }
        }

        public void CreateSaveGameAndStartNewGame()
        {
            // An existing save is reset in place rather than created again; this is the path used
            // after the player agrees to overwrite.
            if (SaveGameController.Instance.SaveGameDataExists())
            {
                SaveGameController.Instance.GetSaveGameData().ResetSaveGameToDefault();
            } else
                SaveGameController.Instance.CreateNewSaveGameData();

            StartNewGame();
        }

        private void StartNewGame()
        {
            // Set before the scene load below so that the loader knows to open the game.
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenGame;
            MenuInputManager.Instance.SetMenuContext(null);
            AudioController.Instance.FadeOutChannel(AudioController.Instance.M_MAIN_MENU);
            // The seed and the player type are reset for every new game so that nothing carries
            // over from an earlier session.
            GameController.RandomizeGameSeed();
            GameController.CurrentPlayerType = NpcStatusData.PlayerTypeE.Common;
            // Both counters go back to 0 and the save is written before the scene change, so the
            // new state is on disk even if the game quits during the intro.
            SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 0;
            SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = 0;
            SaveGameController.Instance.Save();
            // Must be set before LoadLevel, because the cutscene scene picks the cutscene to play
            // from this static field.
            EnterPointCutscene.Cutscene = CutsceneController.CutscenesEn.Intro;
            Debug.Log("start game GetCutSceneFromLevel=" + SaveGameController.Instance.GetSaveGameData().PlayedLevelNum);
            Application.LoadLevel("cutscene");
        }
    }
}
