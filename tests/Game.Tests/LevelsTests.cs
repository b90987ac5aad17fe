using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects.NeonDancefloor;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Levels, save, items, triggers, dance floor; the in-level HUD, pause, dead and win screens.
    /// Kills are not in yet, so a level is won through the game's own GameController.WinGame.</summary>
    public class LevelsTests
    {
        /// <summary>New game on the title menu; the intro cutscene ends at once and level 0 starts with the
        /// player and guests of the editor's level file.</summary>
        private static Play NewGame(Play play)
        {
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
            // as in a fresh process: no save in memory from an earlier test
            typeof(SaveGameController).GetField("saveGame", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(SaveGameController.Instance, null);
            return play.LevelFile().Scene("MainMenu", 120).Key(KeyCode.Return, 400);
        }

        /// <summary>Starts a level as the board does: the save's current level, then the game screen.</summary>
        private static void StartLevel(Play play, int num)
        {
            SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = num;
            SaveGameController.Instance.Save();
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenGame;
            play.Scene("MainMenu", 30);
        }

        /// <summary>Leaves the level as the game does (QuitLevel), so that the next test starts clean.</summary>
        private sealed class Leave : IDisposable
        {
            private readonly Play _play;
            public Leave(Play play) { _play = play; }
            public void Dispose()
            {
                if (GameController.Instance.PauseWindow)
                {
                    GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
                    _play.Frames(60);
                }
                AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
            }
        }

        [Fact]
        public void WonLevelAndItsUnlockAreReadByTheNextRun()
        {
            string dir;
            SaveGameData first;
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                dir = play.DataDir;
                GameController.Instance.WinGame();
                play.Frames(60);
                first = SaveGameController.Instance.GetSaveGameData();
                Assert.Empty(play.Errors);
            }
            using (var play = new Play(dir).Scene("MainMenu", 60))
            {
                var save = SaveGameController.Instance.GetSaveGameData();
                Assert.NotSame(first, save);
                Assert.True(save.FindLevelData(0).IsCompleted && save.IsLevelOpen(1));
                Assert.Equal(1, save.CurrentLevelNum);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void EveryLevelOnTheBoardLoadsFromItsStart()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                foreach (var data in SaveGameController.Instance.GetSaveGameData().GetLevelPool())
                {
                    StartLevel(play, data.LevelNumber);
                    Assert.True(play.Errors.Count == 0, data.Level + ": " + (play.Errors.Count > 0 ? play.Errors[0].ToString() : ""));
                    Assert.Equal(data.Level, LevelManager.Level);
                    Assert.True(GameController.Instance.UObjectsDynamicContainer != null && GameController.Instance.NpcContainer != null, data.Level.ToString());
                }
            }
        }

        [Fact]
        public void TheHudShowsScoreGuestsObjectiveAndNewspaperTip()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                Assert.Equal("03", play.Text("KillsContainer/Score/MaxText"));
                Assert.Equal("OBJECTIVE: KILL THEM ALL!", play.Text("LevelObjective(Clone)/ObjectiveText"));
                GameController.Instance.AddScore(150, "kill");
                GameController.Instance.SetNewsPaperTip(NewspaperMessage.NewsTipE.news_agents);
                GameController.Instance.ShowNewsPaperTip();
                play.Frames(60);
                Assert.Equal("0150", play.Text("PointsContainer/Score/ScoreText"));
                Assert.StartsWith("KILLING COPS", play.Text("NewspaperWindow/TitleText"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void EscapePausesResumeGoesOnAndQuitLeadsToTheTitle()
        {
            using (var play = NewGame(new Play()).Key(KeyCode.Escape, 30))
            using (new Leave(play))
            {
                Assert.Equal("RESUME", play.Text("GamePauseScreenMenu/Menu/Buttons/Button0/Label"));
                Assert.True(GameController.Instance.Paused);
                play.Key(KeyCode.Return, 30);
                Assert.False(GameController.Instance.Paused);
                play.Key(KeyCode.Escape, 30);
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
        public void DeadShowsItsMessageAndAKeyRestartsTheLevel()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                GameController.Instance.LooseGame();
                play.Frames(200);
                Assert.Equal("PRESS ANY KEY TO RESTART", play.Text("Gui/Dead(Clone)/ContinueText"));
                play.Log.Clear();
                play.Key(KeyCode.Return, 200);
                Assert.True(play.Logged("GeneretaWsItems"));
                Assert.Equal(LevelManager.Levels.DevLv08Tutorial, LevelManager.Level);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void WinScreenShowsTheTallyAndContinueOpensTheBoard()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                // the player's win dance ends in the score message after 180 frames
                GameController.Instance.WinGame();
                play.Frames(480); // level 0's cutscene, then level 1
                Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
                GameController.Instance.WinGame();
                play.Frames(480);
                Assert.Equal("OVERALL", play.Text("WinScreen/ScoreContainer/Line5/Title/Label"));
                Assert.Equal("2997", play.Text("WinScreen/ScoreContainer/Line5/Score/Label")); // the time bonus alone
                play.Key(KeyCode.Return, 200);
                Assert.Equal("SCORE", play.Text("BoardScreen/ScoreContainer/ScoreTextContainer/Title"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheBoardStartsTheChosenLevelWithTheChosenCharacter()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                GameController.Instance.WinGame(); // opens level 1
                GameController.Instance.QuitLevel(); // to the board, as the win screen's Continue does
                play.Frames(200);
                Assert.Equal("SELECT LEVEL", play.Text("BoardScreen/InfoSigns/InfoSignChange/Title"));
                play.Key(KeyCode.Return, 120);
                Assert.Equal("SELECT SKIN", play.Text("BoardScreen/InfoSigns/InfoSignChange/Title"));
                play.Log.Clear();
                play.Key(KeyCode.Return, 200);
                Assert.True(play.Logged("GeneretaWsItems"));
                Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
                Assert.Equal(NpcStatusData.PlayerTypeE.Common, NpcController.GetPlayer().StatusData.PlayerType);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void Test2SceneStartsItsLevel()
        {
            using (var play = new Play().Scene("test2", 200))
            using (new Leave(play))
            {
                Assert.Equal(LevelManager.Levels.Lvl01, LevelManager.Level);
                Assert.Equal("OBJECTIVE: KILL THEM ALL!", play.Text("LevelObjective(Clone)/ObjectiveText"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void AnItemTakenShowsInTheInventoryAndOpensTheObjectThatNeedsIt()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                var none = ItemTemplate.ItemTidE.no;
                var baton = ItemTemplate.ItemTidE.Baton;
                var spawner = UObjectsController.CreateUObj(Vector2.zero, "ItemSpawnerBaton", UObjectBase.ObjectAiTypeE.ItemSpawner, none, baton, true, 0, null);
                var door = UObjectsController.CreateUObj(Vector2.one, "DoorWithColiderLocked", UObjectBase.ObjectAiTypeE.DoorWithColiderLocked, baton, none, true, 0, null);
                Assert.False(door.RequiredItemStatus());
                spawner.Use();
                play.Frames(150);
                Assert.True(NpcController.GetPlayer().GetInventory().ItemExists(baton));
                var shown = GameObject.Find("AssetRoot/Gui/ScreenInventory").transform;
                Assert.True(shown.childCount == 1 && shown.GetChild(0).name.StartsWith("Baton"));
                Assert.Equal("BATON", play.Text("FoundItem(Clone)/ItemTitle"));
                Assert.True(door.RequiredItemStatus());
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void ARoomFireSetByThePlayerCallsTheFiremen()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                var vehicle = GameObject.FindObjectOfType<FireTruckAi>();
                Assert.Equal(NpcVehicleBaseAi.DrivePhaseE.Reseted, vehicle.VehiclePhase);
                var none = ItemTemplate.ItemTidE.no;
                UObjectsController.CreateUObj(Vector2.zero, "RoomFire", UObjectBase.ObjectAiTypeE.RoomFire, none, none, true, 0, null).Use();
                play.Frames(400); // the fire starts 360 frames after it is set
                Assert.NotEqual(NpcVehicleBaseAi.DrivePhaseE.Reseted, vehicle.VehiclePhase);
                Assert.Empty(play.Errors);
            }
        }

        private static NpcVehicleBaseAi Vehicle(NpcVehicleBaseAi.VehicleAiTypeE type)
        {
            return GameObject.FindObjectsOfType<NpcVehicleBaseAi>().Single(v => v.VehicleData.NpcVehicleAiType == type);
        }

        [Fact]
        public void AWitnessCallWithNoCopAndFourReportedBodiesCallsTheAmbulance()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                var witness = NpcController.GetNpcList().First(n => !n.StatusData.IsPlayer);
                for (int i = 0; i < 4; i++)
                {
                    var body = NpcController.CreateNpc(new Vector2(500 + 20 * i, 100), Resources.Load<GameObject>("Npc/Guy"), NpcAiController.NpcAiTypeE.Normal, null, null);
                    NpcController.KillNpc(body);
                    witness.BaseAiComp.AddSpotedBody(body);
                }
                witness.BaseAiComp.CallCopAct();
                play.Frames(10);
                Assert.NotEqual(NpcVehicleBaseAi.DrivePhaseE.Reseted, Vehicle(NpcVehicleBaseAi.VehicleAiTypeE.AmbulanceCar).VehiclePhase);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheThirdCopKilledCallsTheSpecialAgents()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                var agents = Vehicle(NpcVehicleBaseAi.VehicleAiTypeE.SpecialAgentCar);
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(NpcVehicleBaseAi.DrivePhaseE.Reseted, agents.VehiclePhase);
                    NpcController.KillNpc(NpcController.CreateNpc(new Vector2(500 + 20 * i, 100), Resources.Load<GameObject>("Npc/Cop"), NpcAiController.NpcAiTypeE.Cop, null, null));
                }
                play.Frames(10);
                Assert.NotEqual(NpcVehicleBaseAi.DrivePhaseE.Reseted, agents.VehiclePhase);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void ATriggerListenerRunsItsActionOnceAtItsCountForItsValueOnly()
        {
            int runs = 0;
            var listener = new TriggerListener("Bikers", "hippy_bus", "Left", 2, () => runs++, true);
            listener.Process("hippy_bus", "Right", 1);
            listener.Process("kill", "Left", 1);
            listener.Process("hippy_bus", "Left", 1);
            Assert.Equal(0, runs);
            listener.Process("hippy_bus", "Left", 1);
            listener.Process("hippy_bus", "Left", 5);
            Assert.Equal(1, runs);
            listener.ClearCompleted();
            listener.Process("hippy_bus", "Left", 2);
            Assert.Equal(2, runs);
        }

        [Fact]
        public void TheNeonDanceFloorScrollsItsText()
        {
            using (var play = NewGame(new Play()))
            using (new Leave(play))
            {
                NeonDfController.SetAnimNext(new NeonDfAnim("DANCE", 10));
                StartLevel(play, 4); // the neon roof
                var floor = GameObject.Find("AssetRoot/Level/UObjectsContainer/StaticZ/Dancefloor").transform;
                Func<Color[,]> look = () =>
                {
                    var c = new Color[7, 7];
                    for (int r = 0; r < 7; r++)
                        for (int k = 0; k < 7; k++)
                            c[r, k] = floor.Find("Box" + r + "_" + k).GetComponent<tk2dSprite>().color;
                    return c;
                };
                int shifts = 0;
                var before = look();
                for (int f = 0; f < 60; f++)
                {
                    play.Frames(1);
                    var now = look();
                    bool moved = false, left = true;
                    for (int r = 0; r < 7; r++)
                        for (int k = 0; k < 7; k++)
                        {
                            moved |= now[r, k] != before[r, k];
                            if (k < 6) left &= now[r, k] == before[r, k + 1];
                        }
                    if (moved) { Assert.True(left); shifts++; }
                    before = now;
                }
                Assert.True(shifts >= 4);
                Assert.Empty(play.Errors);
            }
        }

        private static SaveGameData WriteAndLoad(SaveGameData save, string field = null, object value = null)
        {
            if (field != null) typeof(SaveGameData).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(save, value);
            using (var file = File.Create(Path.Combine(Application.persistentDataPath, "savedGames.gd")))
                new BinaryFormatter().Serialize(file, save);
            SaveGameController.Instance.Load();
            return SaveGameController.Instance.GetSaveGameData();
        }

        [Fact]
        public void ASaveOfAnotherBuildStartsAfreshAndAVersion1SaveGetsTheBonusLevels()
        {
            using (new Play())
            {
                var old = new SaveGameData();
                old.CompleteLevel(1);
                Assert.False(WriteAndLoad(old, "currentAssembleVesion", 9).IsLevelOpen(1));

                var v1 = new SaveGameData();
                v1.CompleteLevel(1);
                v1.GetLevelPool().RemoveAll(e => e.LevelNumber >= 14);
                var loaded = WriteAndLoad(v1, "currentVersion", SaveGameData.SaveVersionList.v1);
                Assert.True(loaded.IsLevelOpen(1));
                Assert.Equal(21, loaded.GetLevelPool().Count);
                Assert.Equal(LevelManager.Levels.DevLv09HalloweenBonus, loaded.FindLevelData(20).Level);
            }
        }

        [Fact]
        public void WinningOpensTheNextLevelAndTheLastPartyOpensTheAfterParty()
        {
            using (new Play())
            {
                var save = new SaveGameData();
                save.CurrentLevelNum = 3;
                save.NextLevel();
                Assert.True(save.IsLevelOpen(3) && save.IsLevelOpen(4) && !save.IsLevelOpen(5));
                Assert.Equal(LevelManager.Levels.Lvl02Neon, save.GetLevel());
                save.CompleteLevel(12);
                WriteAndLoad(save);
                SaveGameController.Instance.CheckOpenAfterPartyLevels();
                var after = SaveGameController.Instance.GetSaveGameData();
                Assert.True(after.IsLevelOpen(13) && after.IsLevelOpen(14) && !after.IsLevelOpen(15));
            }
        }
    }
}
