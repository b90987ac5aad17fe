using AlienFX;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.SaveGame;
using Steamworks;
using UnityEngine;
using Xunit;
using State = Assets.Scripts.Controllers.Game.AchievementController.SteamStatsAndAchievements.EClientGameState;

namespace Game.Tests
{
    public class AchievementsTests
    {
        /// <summary>The title menu with a saved game whose played level is the given one.</summary>
        private static Play MainMenu(int playedLevel)
        {
            var play = new Play();
            SaveGameController.Instance.CreateNewSaveGameData();
            SaveGameController.Instance.GetSaveGameData().CompleteLevel(1);
            SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 1;
            SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = playedLevel;
            SaveGameController.Instance.Save();
            return play.Scene("MainMenu", 120);
        }

        private static bool OnSteam(string id)
        {
            bool achieved;
            SteamUserStats.GetAchievement(id, out achieved);
            return achieved;
        }

        [Fact]
        public void TheMainMenuStartPassesTheAchievementsWait()
        {
            using (var play = MainMenu(1))
            {
                Assert.True(AchievementController.Instance.IsInitAchievements());
                Assert.Equal("CONTINUE", play.Text("TitleScreenMenu/Menu/Buttons/Button0/Label"));
                Assert.Equal(new Color32(0, 0, 255, 255), LightFX.LastColor); // the police light
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void WinningALevelReportsItsAchievementOnSteamAndGooglePlayAndTheMenuListsIt()
        {
            string dir;
            using (var play = MainMenu(1).LevelFile())
            {
                dir = play.DataDir;
                play.Key(KeyCode.Return, 60).Key(KeyCode.Return, 60).Key(KeyCode.Return, 60);
                GameController.Instance.WinGame();
                play.Frames(10);
                Assert.True(OnSteam("ACHIEVEMENT_ID_SHOWMAN"));
                Assert.True(play.Logged("Achievement unlocked")); // Google Play's answer
                Assert.Empty(play.Errors);
                GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
                play.Frames(60);
            }
            using (var play = new Play(dir).Scene("MainMenu", 120)) // the next start, with the save: Options is two down
            {
                play.Key(KeyCode.DownArrow, 5).Key(KeyCode.DownArrow, 5).Key(KeyCode.Return, 30);
                for (int i = 0; i < 5; i++) play.Key(KeyCode.DownArrow, 5);
                play.Key(KeyCode.Return, 10);
                Assert.True(play.Logged("gui: ACHIEVEMENT_ID_SHOWMAN: achieved"));
                Assert.True(play.Logged("gui: ACHIEVEMENT_ID_KILL: not achieved"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AKillInALevelSetsTheKillLight()
        {
            using (var play = new Play())
            {
                System.IO.File.WriteAllText(System.IO.Path.Combine(play.DataDir, "test2.xml"), "<WorkshopLevelData><BackGroundName>Lvl01</BackGroundName><NpcSpawnerList>" +
                    "<NpcSpawnerData><Position><x>100</x><y>100</y></Position><SpawnCycles>1</SpawnCycles><Pathes><string>Player</string></Pathes><NpcAiType>Player</NpcAiType><MaxNpcCount>1</MaxNpcCount></NpcSpawnerData>" +
                    "<NpcSpawnerData><Position><x>140</x><y>100</y></Position><SpawnCycles>1</SpawnCycles><Pathes><string>Chik</string></Pathes><NpcAiType>Normal</NpcAiType><MaxNpcCount>1</MaxNpcCount></NpcSpawnerData>" +
                    "</NpcSpawnerList></WorkshopLevelData>");
                play.Scene("MainMenu", 120).Key(KeyCode.Return, 400);
                Assert.Equal(new Color32(0, 0, 255, 255), LightFX.LastColor); // the police light at the start
                Input.Press(KeyCode.RightArrow, 35);
                play.Frames(35).Key(KeyCode.E, 20);
                Assert.Equal("01", play.Text("KillsContainer/Score/ScoreText"));
                Assert.Equal(new Color32(255, 0, 0, 255), LightFX.LastColor);
                Assert.Equal(LightFXEffect.Pulse, LightFX.LastEffect);
                Assert.Empty(play.Errors);
                GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
                play.Frames(120);
            }
        }

        [Theory]
        [InlineData(1, "HideBody", "ACHIEVEMENT_ID_HIDE_BODY", true)]
        [InlineData(0, "HideBody", "ACHIEVEMENT_ID_HIDE_BODY", false)] // none in the tutorial
        [InlineData(7, "HideBody", "ACHIEVEMENT_ID_HIDE_BODY", false)]
        [InlineData(13, "HideBody", "ACHIEVEMENT_ID_HIDE_BODY", false)]
        [InlineData(1, "EscapeFromCop EscapeFromCop EscapeFromCop EscapeFromCop", "ACHIEVEMENT_ID_ESCAPE_FROM_COP_5", false)]
        [InlineData(1, "EscapeFromCop EscapeFromCop EscapeFromCop EscapeFromCop EscapeFromCop", "ACHIEVEMENT_ID_ESCAPE_FROM_COP_5", true)]
        [InlineData(1, "CompleteLevelWithoutAlarm", "ACHIEVEMENT_ID_PASS_LEVEL_WITHOUT_ALARM", false)] // given at the finish only
        [InlineData(1, "finish", "ACHIEVEMENT_ID_PASS_LEVEL_WITHOUT_ALARM", true)]
        [InlineData(1, "Kill5PeopleInRow", "ACHIEVEMENT_ID_IN_A_ROW_5", true)]
        public void AnAchievementIsGivenWhenItsEventsHaveHappened(int playedLevel, string events, string id, bool given)
        {
            using (var play = MainMenu(playedLevel))
            {
                foreach (var e in events.Split(' '))
                {
                    if (e == "finish") AchievementController.Instance.ProcessAchievementFinishLevel();
                    else AchievementController.Instance.ProcessAchievement((State)System.Enum.Parse(typeof(State), e));
                }
                Assert.Equal(given, OnSteam(id));
            }
        }

        [Theory]
        [InlineData("finish", 1)]
        [InlineData("trap finish", 0)] // a trap used: not a level without traps
        public void ALevelWithoutTrapsCountsAtTheFinish(string events, int count)
        {
            using (var play = MainMenu(1))
            {
                foreach (var e in events.Split(' '))
                {
                    if (e == "finish") AchievementController.Instance.ProcessAchievementFinishLevel();
                    else AchievementController.Instance.ProcessAchievement(State.PassLevelWithoutTraps, -1);
                }
                int steps;
                SteamUserStats.GetStat("ACHIEVEMENT_ID_PASS_LEVELS_WITHOUT_TRAPS", out steps);
                Assert.Equal(count, steps);
            }
        }
    }
}
