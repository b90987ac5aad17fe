using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop.LevelManagement;
using UnityEngine;
using Xunit;
using Type = Assets.Scripts.SceneObjects.UObjectBase.ObjectAiTypeE;

namespace Game.Tests
{
    /// <summary>Objects and vehicles in level 0 (New game), with the player beside them: one test a pattern.</summary>
    public sealed class ObjectsTests : IDisposable
    {
        private readonly Play _play;
        private NpcBase _player, _guest;

        public ObjectsTests()
        {
            _play = new Play().Scene("MainMenu", 60);
        }

        // New game (as its title-menu button does once a save exists): intro cutscene, then level 0.
        private void NewGame()
        {
            GameStartController.Instance.CreateSaveGameAndStartNewGame();
            _play.Frames(600);
        }

        private void NewGameWithPlayerAndGuest()
        {
            NewGame();
            _player = Npc("Player", NpcAiController.NpcAiTypeE.Player, 0);
            _guest = Npc("Guy", NpcAiController.NpcAiTypeE.Normal, 15);
        }

        public void Dispose()
        {
            // Back to the title menu as the pause menu's Exit does.
            GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
            _play.Frames(120);
            _play.Dispose();
        }

        private static NpcBase Npc(string path, NpcAiController.NpcAiTypeE type, float x)
        {
            return NpcController.CreateNpc(new Vector2(x, 0), Resources.Load<GameObject>("Npc/" + path), type, null, null);
        }

        private UObjectBase Use(string path, Type type, int frames = 400, ItemTemplate.ItemTidE item = ItemTemplate.ItemTidE.no)
        {
            var obj = UObjectsController.CreateUObj(new Vector2(5, 0), path, type, ItemTemplate.ItemTidE.no, item, true, 0, null);
            _play.Frames(30).Key(KeyCode.Space, frames);
            return obj;
        }

        [Fact]
        public void GasInALevelSavedByTheEditorKillsTheGuestAfterItsDelay()
        {
            var level = new WorkshopLevelData { BackGroundName = "DevLv08Tutorial" };
            level.NpcSpawnerList.Add(new NpcSpawnerData { NpcAiType = "Player", Pathes = new[] { "Player" }, SpawnArea = Vector2.zero });
            level.NpcSpawnerList.Add(new NpcSpawnerData { Pathes = new[] { "Guy" }, Position = new Vector3(15, 0, 0), SpawnArea = Vector2.zero });
            level.UobjSpawnerList.Add(new UObjectSpawnerData { Name = "Gas", Pathes = new[] { "GasTrap" }, AiType = Type.GasTrap, Position = new Vector3(5, 0, 0), SpawnArea = Vector2.zero });
            using (var file = File.Create(Path.Combine(_play.DataDir, "test2.xml")))
                new XmlSerializer(typeof(WorkshopLevelData)).Serialize(file, level);
            LevelManager.LoadWorkshopXmlObjects("test2");
            NewGame();
            LevelManager.LastLoadedData = null;
            var gas = UObjectsController.GetUObjFromListByType(Type.GasTrap);
            var guest = NpcController.GetNpcFromObject(GameObject.Find("Guy(Clone)0"));
            _play.Key(KeyCode.Space, 400);
            Assert.IsType<UObjGasAi>(gas);
            Assert.Empty(_play.Errors);
            Assert.Equal("OPEN GAS", _play.Text("StatusBarContainer/InteractionSign"));
            Assert.True(guest.StatusData.IsDead);
            Assert.Equal("01", _play.Text("KillsContainer/Score/ScoreText"));
        }

        [Fact]
        public void DoorTakesThePlayerThrough()
        {
            NewGameWithPlayerAndGuest();
            var door = Use("DoorsNormal", Type.DoorsNormal, 60);
            Assert.IsType<UObjDoorsAi>(door);
            Assert.Empty(_play.Errors);
            Assert.Equal("GO THROUGH THE DOOR", _play.Text("StatusBarContainer/InteractionSign"));
            Assert.Equal(45f, _player.GetNpcCompsData().Clip.transform.position.x);
        }

        [Fact]
        public void ADoorOpenedWithItsRequiredBatonStunsNobodyWhileFWithTheBatonStuns()
        {
            NewGameWithPlayerAndGuest();
            _player.GetInventory().AddItem(ItemTemplate.ItemTidE.Baton);
            UObjectsController.CreateUObj(new Vector2(5, 0), "DoorsNormal", Type.DoorsNormal, ItemTemplate.ItemTidE.Baton, ItemTemplate.ItemTidE.no, true, 0, null);
            _play.Frames(30).Key(KeyCode.Space, 60);
            Assert.Equal(45f, _player.GetNpcCompsData().Clip.transform.position.x);
            Assert.False(_guest.StatusData.IsStuned);
            _guest.SetPostion(new Vector3(55, 0, 90)); // beside the player, through the door
            _play.Key(KeyCode.F, 60);
            Assert.True(_guest.StatusData.IsStuned);
            Assert.Empty(_play.Errors);
        }

        [Fact]
        public void ItemSpawnerGivesItsItem()
        {
            NewGameWithPlayerAndGuest();
            var spawner = Use("ItemSpawner", Type.ItemSpawner, 60, ItemTemplate.ItemTidE.Baton);
            Assert.IsType<UObjItemSpawnerAi>(spawner);
            Assert.Empty(_play.Errors);
            Assert.Contains(_player.GetInventory().GetInventoryList(), i => i.GetItemTid() == ItemTemplate.ItemTidE.Baton);
        }

        [Fact]
        public void CarRunsOverTheGuestInItsWay()
        {
            NewGameWithPlayerAndGuest();
            _guest.SetPostion(new Vector3(-60, 0, 90));
            var car = Use("CarHorisontal", Type.CarHorisontal, 300);
            Assert.IsType<CarHorisontalAi>(car);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsDead);
        }

        [Fact]
        public void ArmedBearTrapCatchesAGuestWhoStepsOnItLater()
        {
            NewGameWithPlayerAndGuest();
            _guest.SetPostion(new Vector3(100, 0, 90));
            var trap = Use("Trap", Type.Trap, 30);
            _player.SetPostion(new Vector3(-100, 0, 90));
            _play.Frames(300);
            _guest.SetPostion(new Vector3(5, 0, 90));
            _play.Frames(30);
            Assert.IsType<UObjTrapAi>(trap);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsDead);
        }

        [Fact]
        public void RefrigeratorUsedWithNobodyInReachTakesTheGuestOnTheNextUse()
        {
            NewGameWithPlayerAndGuest();
            _guest.SetPostion(new Vector3(200, 0, 90));
            var fridge = Use("Refrigerator", Type.Refrigerator, 60);
            Assert.False(_guest.StatusData.IsDead);
            _guest.SetPostion(new Vector3(5, 0, 90));
            _play.Frames(30).Key(KeyCode.Space, 200);
            Assert.IsType<UObjKillAndHideBodyAi>(fridge);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsDead);
        }

        [Fact]
        public void ElectricBoxShocksTheGuestStandingOnItsFloor()
        {
            NewGameWithPlayerAndGuest();
            _guest.SetPostion(new Vector3(-10, 0, 90));
            var box = Use("ElectricBoxTrap", Type.ElectricBoxTrap);
            Assert.IsType<UObjElectricBoxAi>(box);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsDead);
            Assert.Equal("01", _play.Text("KillsContainer/Score/ScoreText"));
        }

        [Fact]
        public void SmokeBlindsTheGuest()
        {
            NewGameWithPlayerAndGuest();
            var smoke = Use("SmokeTrap", Type.SmokeGranade, 30);
            Assert.IsType<UObjSmokeTrapAi>(smoke);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsBlinded);
        }

        [Fact]
        public void SummonerLaunchesItsTreeOnTheGuestsNearby()
        {
            NewGameWithPlayerAndGuest();
            var summoner = Use("Summoner", Type.Summoner, 30);
            Assert.IsType<UObjSummonerAi>(summoner);
            Assert.Empty(_play.Errors);
            Assert.Equal("UndeadBeh", _guest.BaseAiComp.BehaviourTree.ExternalBehavior.name);
        }

        [Fact]
        public void FrightenFireSendsAGuestWithNoTreeOfHisOwnRunning()
        {
            NewGameWithPlayerAndGuest();
            var fire = Use("FrightenFire", Type.FrightenFire, 30);
            Assert.IsType<UObjFrightenFireAi>(fire);
            Assert.Empty(_play.Errors);
            Assert.Equal("RunAwayFromCrimeBeh", _guest.BaseAiComp.BehaviourTree.ExternalBehavior.name);
        }

        [Fact]
        public void BarrierFallsOnTheGuestAndBlocksThePathNodeUnderIt()
        {
            NewGameWithPlayerAndGuest();
            var node = TargetController.CreateTarget(new TargetSpawnerData { Position = new Vector3(10, 0, 80) });
            var barrier = Use("DestructableBarrier", Type.DestructableBarrier, 60);
            Assert.IsType<UObjDestructableBarrier>(barrier);
            Assert.Empty(_play.Errors);
            Assert.True(_guest.StatusData.IsDead);
            Assert.True(node.Locked);
        }

        [Fact]
        public void DecorationIsLockedAndNotUsed()
        {
            NewGameWithPlayerAndGuest();
            var light = Use("SpotLightLeft", Type.SpotLightLeft, 30);
            Assert.IsType<SpotLightLeftAi>(light);
            Assert.Empty(_play.Errors);
            Assert.False(light.CanBeUsed());
            Assert.Null(_play.Text("StatusBarContainer/InteractionSign"));
        }

        [Fact]
        public void HideBodyHidesTheCarriedBody()
        {
            NewGameWithPlayerAndGuest();
            Npc("Guy", NpcAiController.NpcAiTypeE.Normal, 300); // one left alive: the level goes on
            _guest.SetPostion(new Vector3(3, 0, 90));
            NpcController.KillNpc(_guest);
            var hide = UObjectsController.CreateUObj(new Vector2(5, 0), "HideBody", Type.HideBody, ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.no, true, 0, null);
            _play.Frames(30).Key(KeyCode.R, 60);
            Assert.Same(_guest, _player.StatusData.CarriedBody);
            _play.Key(KeyCode.R, 60);
            Assert.IsType<UObjHideBodyAi>(hide);
            Assert.Empty(_play.Errors);
            Assert.Null(_player.StatusData.CarriedBody);
            Assert.True(_guest.StatusData.IsCovered);
        }

        [Fact]
        public void PoliceCarDrivesItsCrewInAndOut()
        {
            NewGameWithPlayerAndGuest();
            // the tutorial's own police car, from its spawner (Spawners/PoliceCarSpawner) and route
            var arrival = GameObject.Find("AssetRoot/Level/Spawners/PoliceCarSpawner/Arrival").transform.position;
            var car = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Police,
                new List<NpcAiController.NpcAiTypeE> { NpcAiController.NpcAiTypeE.Cop });
            Assert.IsType<PoliceVehicleCarAi>(car);
            _play.Frames(200);
            Assert.Equal(NpcVehicleBaseAi.DrivePhaseE.Spawned, car.VehiclePhase);
            Assert.Equal(arrival.x, car.transform.position.x);
            Assert.NotNull(NpcController.GetCop());
            NpcVehicleController.Instance.DriveOutBySubVehicle(NpcVehicleBaseAi.VehicleAiSubTypeE.Police);
            _play.Frames(90);
            Assert.Empty(_play.Errors);
            Assert.Equal(NpcVehicleBaseAi.DrivePhaseE.Reseted, car.VehiclePhase);
        }
    }
}
