using System.IO;
using System.Linq;
using System;
using System.Xml.Serialization;
using Assets.Scripts.Char;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop.LevelManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level 0 started from the title menu (New game) with the editor's level file (Play.LevelFile).
    /// </summary>
    public class NpcTests : IDisposable
    {
        private Play _play;

        private Play Level(Action<WorkshopLevelData> edit = null)
        {
            var play = _play = new Play().LevelFile();
            if (edit != null)
            {
                // As the editor would have saved it: the level file with more in it.
                var path = Path.Combine(play.DataDir, "test2.xml");
                var xml = new XmlSerializer(typeof(WorkshopLevelData));
                WorkshopLevelData level;
                using (var file = File.OpenRead(path)) level = (WorkshopLevelData)xml.Deserialize(file);
                edit(level);
                using (var file = File.Create(path)) xml.Serialize(file, level);
            }
            AsInANewProcess();
            return play.Scene("MainMenu", 120).Key(KeyCode.Return, 400);
        }

        private static void Add(WorkshopLevelData level, string path, float x, string type = "Normal")
        {
            level.NpcSpawnerList.Add(new NpcSpawnerData { Label = path + x, Position = new Vector3(x, 100, 0), SpawnArea = Vector2.zero,
                Pathes = new[] { path }, NpcAiType = type, MaxNpcCount = 1 });
        }

        /// <summary>The player leaves the level as from the pause menu, which clears the level's NPCs.</summary>
        public void Dispose()
        {
            if (_play == null) return;
            if (NpcController.GetPlayer() != null)
            {
                GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
                _play.Frames(120);
            }
            _play.Dispose();
            AsInANewProcess();
        }

        /// <summary>As in a new process: the title menu opens and no game is saved.</summary>
        private static void AsInANewProcess()
        {
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
            SaveGameController.Instance.CreateNewSaveGameData();
        }

        private static Play Hold(Play play, KeyCode key, int frames)
        {
            Input.Press(key, frames);
            return play.Frames(frames);
        }

        private static NpcBase Guest(string name)
        {
            return NpcController.GetNpcList().First(n => n.GetNpcCompsData().Clip.name.StartsWith(name));
        }

        [Fact]
        public void SpawnersCreateTheGuestsAndThePlayer()
        {
            var play = Level();
            {
                Assert.Empty(play.Errors);
                Assert.Equal("03", play.Text("KillsContainer/Score/MaxText"));
                Assert.IsType<CharLogic>(NpcController.GetPlayer().BaseAiComp);
                Assert.Equal(3, NpcController.GetNpcList().Count(n => n.BaseAiComp.GetType() == typeof(NpcBaseAi)));
            }
        }

        [Fact]
        public void GuestsWalkToTheTarget()
        {
            var play = Level();
            {
                Assert.True(play.Logged("Guy(Clone)0 walked to Node1 (300.0, 100.0"));
            }
        }

        [Fact]
        public void AttackKeyKillsTheGuestInReachAWitnessCallsThePoliceAndTheCopArrestsThePlayer()
        {
            var play = Level();
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 400);
                Assert.Empty(play.Errors);
                Assert.Equal("01", play.Text("KillsContainer/Score/ScoreText"));
                Assert.True(NpcStatusDataController.CompareToStatus(Guest("Chik"), NpcStatusDataController.StatusE.IsDead));
                Assert.True(play.Logged("Guy(Clone)0 calls the police"));
                Assert.True(play.Logged("Guy(Clone)0 called the police; police on the way: True"));
                play.Frames(900);
                Assert.True(play.Logged("ShowMessage Busted"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void WithACopOnTheSceneTheWitnessRunsToHimAndPointsAtTheKillerAndTheCopGoesForHim()
        {
            var play = Level(level => Add(level, "Cop", 330, "Cop"));
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 200);
                Assert.True(play.Logged("Guy(Clone)0 runs to Cop(Clone)0 to report Player(Clone)0"));
                Assert.True(play.Logged("Guy(Clone)0 points at Player(Clone)0"));
                Assert.Contains(NpcController.GetNpcList(), n => n.GetNpcCompsData().AnimatorComp.IsPlaying("PointFinger"));
                Assert.True(play.Logged("Cop(Clone)0 goes to arrest Player(Clone)0"));
                Assert.Same(NpcController.GetPlayer(), GameController.Instance.PoliceArrestNpc);
                play.Frames(350);
                Assert.True(play.Logged("ShowMessage Busted"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void WhileThePoliceAreOnTheWayTheWitnessWaitsForTheCopThenReports()
        {
            var play = Level();
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 200);
                Assert.True(play.Logged("called the police; police on the way: True"));
                var witness = NpcController.GetNpcList().First(n => !n.StatusData.IsDead && !n.StatusData.IsPlayer && n.GetNpcCompsData().Clip.transform.position.x > 250);
                witness.BaseAiComp.ReactionOnKiller(NpcController.GetPlayer());
                play.Frames(30);
                Assert.False(play.Logged(" runs to "));
                play.Frames(300);
                Assert.True(play.Logged("Guy(Clone)0 runs to Cop(Clone)0 to report Player(Clone)0"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void GuestsAroundTheKillerFightBack()
        {
            UnityEngine.Random.seed = 0; // as in a new process: which of them join is random
            var play = Level(level => { foreach (var x in new[] { 85, 95, 105, 110 }) Add(level, "Guy", x); });
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 200);
                Assert.True(play.Logged("Guy(Clone)0 attacks Player(Clone)0"));
                Assert.True(play.Logged("Guy(Clone)0 hits Player(Clone)0"));
                Assert.True(NpcController.GetPlayer().StatusData.IsStuned);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void ACampfireKillMakesTheGuestsAroundRunAwayAtTheVictimsScream()
        {
            var play = Level(level =>
            {
                // Guests who stay where they stand (no tree of their own): the victim by the fire, two beside it.
                level.NpcSpawnerList.RemoveAll(s => s.NpcAiType == "Normal");
                Add(level, "Chik", 130);
                Add(level, "Guy", 165);
                Add(level, "Guy", 175);
                level.TargetsList.Add(new TargetSpawnerData { Position = new Vector3(0, 100, 0) });
                level.UobjSpawnerList.Add(new UObjectSpawnerData { Name = "Campfire", Pathes = new[] { "Campfire" },
                    AiType = UObjectBase.ObjectAiTypeE.Campfire, Position = new Vector3(135, 100, 0), SpawnArea = Vector2.zero });
            });
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.Space, 60);
                Assert.True(play.Logged("audio AudioController/Voices/burning_woman"));
                Assert.True(play.Logged("Guy(Clone)0 runs away from the crime to"));
                play.Frames(200);
                Assert.True(play.Logged("Guy(Clone)0 ran away to"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void KillingEveryGuestScoresACombosAndWinsTheLevel()
        {
            var play = Level();
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 20);
                Hold(play, KeyCode.RightArrow, 60).Key(KeyCode.E, 20);
                Assert.Equal("2X", play.Text("ComboMult/Score/ScoreText"));
                Hold(play, KeyCode.RightArrow, 185).Key(KeyCode.E, 60);
                Assert.Empty(play.Errors);
                Assert.Equal("03", play.Text("KillsContainer/Score/ScoreText"));
                Assert.Equal("0024", play.Text("PointsContainer/Score/ScoreText"));
                Assert.True(play.Logged("GameController::WinGame 0"));
                play.Frames(200);
                Assert.True(play.Logged("ShowMessage Score"));
            }
        }

        [Fact]
        public void PlayerWalksSprintsAndDancesOnTheKeys()
        {
            var play = Level();
            {
                var player = NpcController.GetPlayer();
                Hold(play, KeyCode.RightArrow, 30);
                float walked = player.GetNpcCompsData().Clip.transform.position.x - 100;
                Assert.True(walked > 10, "walked " + walked);
                Input.Press(KeyCode.LeftShift, 30);
                Input.Press(KeyCode.LeftArrow, 30);
                play.Frames(29);
                Assert.True(player.StatusData.IsSprinting);
                Assert.NotNull(StatusEffectController.GetInList(player, StatusEffectData.EffectTidE.SprintRun));
                play.Frames(1);
                Assert.True(100 + walked - player.GetNpcCompsData().Clip.transform.position.x > walked, "sprints faster");
                Input.Press(KeyCode.Q, 20);
                play.Frames(19);
                Assert.True(player.GetNpcCompsData().AnimatorComp.IsPlaying("Dance"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void PlayerPicksUpAndDropsTheBody()
        {
            var play = Level();
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 30);
                Hold(play, KeyCode.RightArrow, 5).Frames(30);
                Assert.Equal("PICK UP BODY", play.Text("StatusBarContainer/BodySign"));
                play.Key(KeyCode.R, 60);
                Assert.Same(Guest("Chik"), NpcController.GetPlayer().StatusData.CarriedBody);
                play.Key(KeyCode.R, 60);
                Assert.Null(NpcController.GetPlayer().StatusData.CarriedBody);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void DancingAWhileSummonsAStandingGuestToWatch()
        {
            var play = Level();
            // Up to the guest standing at the target (300).
            Hold(play, KeyCode.RightArrow, 200);
            Hold(play, KeyCode.Q, 99);
            Assert.False(play.Logged("comes to watch"));
            Hold(play, KeyCode.Q, 100);
            Assert.True(play.Logged("Guy(Clone)0 comes to watch Player(Clone)0 dance"));
            play.Frames(300);
            Assert.True(play.Logged("Guy(Clone)0 watches Player(Clone)0 dance"));
            Assert.Empty(play.Errors);
        }

        [Fact]
        public void DoomCheatKillsEveryGuestAndWinsTheLevel()
        {
            var play = Level();
            {
                foreach (var key in new[] { KeyCode.I, KeyCode.D, KeyCode.D, KeyCode.Q, KeyCode.D })
                    play.Key(key, 2);
                play.Frames(60);
                Assert.Empty(play.Errors);
                Assert.Equal("03", play.Text("KillsContainer/Score/ScoreText"));
                Assert.True(play.Logged("GameController::WinGame 0"));
            }
        }

        [Fact]
        public void DeathTurnsTheStatusRules()
        {
            var play = Level();
            {
                var guy = Guest("Chik");
                Assert.True(NpcStatusDataController.CompareToStatus(guy, NpcStatusDataController.StatusE.CanBeKilled));
                Assert.False(NpcStatusDataController.CompareToStatus(guy, NpcStatusDataController.StatusE.CanBeFoundAsBody));
                Assert.False(NpcStatusDataController.CompareToStatus(null, NpcStatusDataController.StatusE.No));
                guy.Kill();
                play.Frames(2);
                Assert.False(NpcStatusDataController.CompareToStatus(guy, NpcStatusDataController.StatusE.CanBeKilled));
                Assert.True(NpcStatusDataController.CompareToStatus(guy, NpcStatusDataController.StatusE.CanBeFoundAsBody));
            }
        }

        [Fact]
        public void BlindnessStartsAndEndsAfterItsDuration()
        {
            var play = Level();
            {
                var guy = Guest("Chik");
                StatusEffectController.AddUnique(guy, StatusEffectData.EffectTidE.Blind);
                play.Frames(2);
                Assert.True(guy.StatusData.IsBlinded);
                play.Frames(310);
                Assert.False(guy.StatusData.IsBlinded);
                Assert.Null(StatusEffectController.GetInList(guy, StatusEffectData.EffectTidE.Blind));
            }
        }

        [Fact]
        public void PoisonedFoodThePlayerUsesPoisonsTheGuestsNearbyWhoDieWhenItRunsOut()
        {
            var play = Level(level => level.UobjSpawnerList.Add(new UObjectSpawnerData { Name = "Food", Pathes = new[] { "PoisonedFood" },
                AiType = UObjectBase.ObjectAiTypeE.PoisonedFood, Position = new Vector3(160, 100, 0), SpawnArea = Vector2.zero }));
            {
                Hold(play, KeyCode.RightArrow, 85).Key(KeyCode.Space, 330);
                Assert.True(play.Logged("Chik(Clone)0 Poisoned starts"));
                Assert.True(Guest("Chik").StatusData.IsPoisoned);
                play.Frames(600);
                Assert.True(play.Logged("Chik(Clone)0 Poisoned ends"));
                Assert.True(Guest("Chik").StatusData.IsDead);
                Assert.Equal("0046", play.Text("PointsContainer/Score/ScoreText")); // 23 a victim, as a trap
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TheNinjaChosenOnTheBoardHidesByAWallAndShowsAgainWhenHeLeavesIt()
        {
            _play = new Play().LevelFile();
            var save = SaveGameController.Instance;
            save.CreateNewSaveGameData();
            save.GetSaveGameData().CompleteLevel(1);
            save.GetSaveGameData().CurrentLevelNum = 1;
            save.GetSaveGameData().OpenCharacter(NpcStatusData.PlayerTypeE.Ninja); // saves
            var play = _play.Scene("MainMenu", 120).Key(KeyCode.Return, 200).Key(KeyCode.Return, 120).Key(KeyCode.RightArrow, 60).Key(KeyCode.Return, 300);
            {
                var ninja = NpcController.GetPlayer();
                Assert.Equal(NpcStatusData.PlayerTypeE.Ninja, ninja.StatusData.PlayerType);
                Hold(play, KeyCode.LeftArrow, 20).Frames(2); // to the wall of Level1 at x 85
                Assert.True(play.Logged("Player(Clone)0 Invisible starts"));
                Assert.True(ninja.StatusData.Invisible);
                Hold(play, KeyCode.RightArrow, 40).Frames(90);
                Assert.True(play.Logged("Player(Clone)0 Invisible ends"));
                Assert.False(ninja.StatusData.Invisible);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void TwoKnifeKillsFurtherApartThanTheComboTimeScoreNothing()
        {
            var play = Level();
            {
                Hold(play, KeyCode.RightArrow, 35).Key(KeyCode.E, 200);
                Hold(play, KeyCode.RightArrow, 60).Key(KeyCode.E, 120);
                Assert.Equal("02", play.Text("KillsContainer/Score/ScoreText"));
                Assert.Equal("1X", play.Text("ComboMult/Score/ScoreText"));
                Assert.Equal("0000", play.Text("PointsContainer/Score/ScoreText"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void MultipleKillCombosKeepTheirLongTimeAfterALapseAndAfterACombo()
        {
            var play = Level();
            {
                // as DamageController reports a weapon that kills two or more at once
                var combos = GameController.Instance.GetComboController();
                var multipleKill = Assets.Scripts.Controllers.Game.Combo.ComboBase.ComboTypeE.MultipleKill;
                combos.UpdateCombo(multipleKill);
                play.Frames(2010); // a lone one lapses after its 2000 frames
                combos.UpdateCombo(multipleKill);
                play.Frames(1990);
                combos.UpdateCombo(multipleKill);
                Assert.Equal("2X", play.Text("ComboMult/Score/ScoreText"));
                play.Frames(1990);
                Assert.Equal(100, GameController.Instance.ScoreCombo);
                combos.UpdateCombo(multipleKill);
                play.Frames(150);
                combos.UpdateCombo(multipleKill);
                Assert.Equal("2X", play.Text("ComboMult/Score/ScoreText"));
                Assert.Empty(play.Errors);
            }
        }

        [Theory]
        [InlineData(NpcAiController.NpcAiTypeE.Normal, false, false)]
        [InlineData(NpcAiController.NpcAiTypeE.Cop, true, false)]
        [InlineData(NpcAiController.NpcAiTypeE.Doctor, false, true)]
        [InlineData(NpcAiController.NpcAiTypeE.SWAT, false, true)]
        [InlineData(NpcAiController.NpcAiTypeE.Mario, false, true)]
        public void UpdateAiToTypeGivesTheRole(NpcAiController.NpcAiTypeE type, bool cop, bool special)
        {
            var play = Level();
            {
                var npc = NpcController.CreateNpc(new Vector2(50, 50), Resources.Load<GameObject>("Npc/Guy"), type, null, null);
                Assert.Equal(cop, npc.StatusData.IsCop);
                Assert.Equal(cop || special, npc.StatusData.IsSpecial);
                Assert.Equal(type, npc.StatusData.NpcAiType);
                Assert.IsType<NpcBaseAi>(npc.BaseAiComp);
                Assert.NotSame(NpcController.GetPlayer(), npc);
                Assert.Empty(play.Errors);
            }
        }
    }
}
