using System.IO;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LevelsTests
    {
        /// <summary>New game from the title menu, then the level begins (the intro cutscene ends at once).</summary>
        private static Play NewGame(Play play)
        {
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
            return play.Scene("MainMenu", 120).Key(KeyCode.Return, 400);
        }

        [Fact]
        public void WonLevelAndItsUnlockAreReadByTheNextRun()
        {
            string dir;
            SaveGameData first;
            using (var play = NewGame(new Play()))
            {
                dir = play.DataDir;
                GameController.Instance.WinGame(); // kills are not in yet: the game's own win path
                play.Frames(60);
                Assert.Empty(play.Errors);
                first = SaveGameController.Instance.GetSaveGameData();
            }
            using (var play = new Play(dir).Scene("MainMenu", 60))
            {
                var save = SaveGameController.Instance.GetSaveGameData();
                Assert.NotSame(first, save);
                Assert.True(save.FindLevelData(0).IsCompleted);
                Assert.True(save.IsLevelOpen(1));
                Assert.Equal(1, save.CurrentLevelNum);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void EveryLevelOnTheBoardLoadsFromItsStart()
        {
            using (var play = NewGame(new Play()))
            {
                foreach (var data in SaveGameController.Instance.GetSaveGameData().GetLevelPool())
                {
                    SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = data.LevelNumber;
                    SaveGameController.Instance.Save();
                    AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenGame;
                    play.Scene("MainMenu", 60);
                    Assert.True(play.Errors.Count == 0, data.Level + ": " + (play.Errors.Count > 0 ? play.Errors[0].ToString() : ""));
                    Assert.Equal(data.Level, LevelManager.Level);
                    Assert.True(GameController.Instance.UObjectsDynamicContainer != null && GameController.Instance.NpcContainer != null, data.Level.ToString());
                }
            }
        }

        [Fact]
        public void EscapeInALevelShowsThePauseMenuAndResumeGoesOn()
        {
            using (var play = NewGame(new Play()).Key(KeyCode.Escape, 30))
            {
                Assert.Equal("RESUME", play.Text("GamePauseScreenMenu/Menu/Buttons/Button0/Label"));
                Assert.True(GameController.Instance.Paused);
                play.Key(KeyCode.Return, 30);
                Assert.False(GameController.Instance.Paused);
                Assert.Equal(1f, Time.timeScale);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void PauseQuitToMainMenuOpensTheTitle()
        {
            using (var play = NewGame(new Play()).Key(KeyCode.Escape, 30))
            {
                for (int i = 0; i < 4; i++) play.Key(KeyCode.DownArrow, 5);
                play.Key(KeyCode.Return, 30);
                Assert.Equal("MAIN MENU", play.Text("GamePauseQuitMenu/Menu/Buttons/Button1/Label"));
                play.Log.Clear();
                play.Key(KeyCode.DownArrow, 5).Key(KeyCode.Return, 200);
                Assert.Equal("CONTINUE", play.Text("TitleScreenMenu/Menu/Buttons/Button0/Label"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void Test2SceneStartsItsLevel()
        {
            using (var play = new Play().Scene("test2", 200))
            {
                Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
                Assert.Equal("OBJECTIVE: KILL THEM ALL!", play.Text("LevelObjective(Clone)/ObjectiveText"));
                Assert.Empty(play.Errors);
            }
        }
    }
}
