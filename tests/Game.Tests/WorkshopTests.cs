using System.IO;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;
using Assets.Scripts.Workshop.Windows;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level editor (scene Workshop), driven by mouse and keys as the player does.</summary>
    public class WorkshopTests
    {
        // Screen points of the catalogue's entries (one row at y = 100).
        const float Row = 100;
        const float Cop = 240, Crowd = 335, Player = 430, Node = 525, GasTrap = 810, Load = 905, Publish = 1000, Save = 1095, Miami = 1190;

        /// <summary>A fresh start of the editor, as in a new process: its static singletons are made anew.</summary>
        static Play Start(string dir = null)
        {
            var play = new Play(dir);
            Renew(WindowsController.Instance);
            Renew(WorkshopController.Instance);
            LevelManager.LastLoadedData = null;
            return play.Scene("Workshop", 60);
        }

        static void Renew<T>(T singleton)
        {
            var fresh = System.Activator.CreateInstance(typeof(T), true);
            foreach (var f in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                f.SetValue(singleton, f.GetValue(fresh));
        }

        static Play Click(Play play, float x, float y, int button = 0, params KeyCode[] held)
        {
            Move(play, x, y);
            foreach (var k in held) Input.Press(k, 2);
            Input.Press(KeyCode.Mouse0 + button);
            return play.Frames(3);
        }

        static Play Move(Play play, float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            return play.Frames(1);
        }

        /// <summary>Left button held from (x0, y0) to (x1, y1), with the held keys.</summary>
        static Play Drag(Play play, float x0, float y0, float x1, float y1, params KeyCode[] held)
        {
            Move(play, x0, y0);
            foreach (var k in held) Input.Press(k, 4);
            Input.Press(KeyCode.Mouse0, 3);
            return Move(Move(Move(Move(play, x0, y0), x1, y1), x1, y1), x1, y1);
        }

        /// <summary>The Construction tab's Walls bookmark lists the whole catalogue.</summary>
        static Play OpenCatalogue(Play play) { return Click(Click(play, 100, 340), 100, 280); }

        /// <summary>A click on an entry spawns it; it follows the mouse to the next click.</summary>
        static Play Place(Play play, float entry, float x, float y) { return Click(Click(play, entry, Row), x, y); }

        static WorkshopEditItem Item(string name) { return WorkshopController.GetItemsList().Single(e => e.Clip.name == name); }

        /// <summary>The player's and two NPC spawners, a target and a trap; the Crowd is moved, the Cop deleted, the level saved.</summary>
        static string MakeLevel(Play play)
        {
            Place(Place(Place(Place(Place(OpenCatalogue(play), Player, 300, 500), Cop, 400, 500), Crowd, 600, 500), Node, 800, 500), GasTrap, 1000, 500);
            Drag(play, 600, 500, 650, 600);
            Click(play, 400, 500, 0, KeyCode.LeftControl).Key(KeyCode.Delete, 3);
            Click(play, Save, Row);
            return File.ReadAllText(Path.Combine(play.DataDir, "test2.xml"));
        }

        [Fact]
        public void EditorStartsOnItsBackgroundAndTogglesItsWindows()
        {
            using (var play = Start())
            {
                Assert.Equal(LevelManager.Levels.OpenAirWorkshop, WorkshopController.GetCurrentBackTid());
                Assert.Equal("Construction", play.Text("ToolSelectorWindow(Clone)/DragContent/ConstructionButton/Label"));
                Assert.Null(play.Text("HelpWindow(Clone)/DragContent/Text"));
                play.Key(KeyCode.F1).Key(KeyCode.I);
                Assert.StartsWith("F1 - show/hide this help", play.Text("HelpWindow(Clone)/DragContent/Text"));
                Assert.Equal("Background: OpenAirWorkshop\nItems: 0\nSelected: 0", play.Text("InformationWindow(Clone)/DragContent/Text"));
                Input.Press(KeyCode.LeftControl);
                play.Key(KeyCode.H);
                Assert.Equal(WindowBase.ShowPhaseE.Hided, WindowsController.Instance.ToolSelectorWindow.GetViewPhase());
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void CatalogueListsSpawnsChangesBackgroundAndSearches()
        {
            using (var play = OpenCatalogue(Start()))
            {
                Assert.Equal("Cop", play.Text("Scroll View/Cop(Clone)/Label"));
                Assert.Equal("Miami", play.Text("Scroll View/MiamiWorkshop(Clone)/Label"));
                Move(Click(play, Cop, Row), 300, 300);
                Assert.Equal(new Vector3(-340, -60, 0), Item("Cop").Clip.transform.position);
                Click(play, 400, 500);
                Assert.Equal(ScrollItemBase.ItemTypeE.NpcSpawnerItem, Item("Cop").GetData().ItemType);
                Assert.Equal(new Vector3(-240, 140, 0), Item("Cop").Clip.transform.position);
                Click(play, Miami, Row);
                Assert.Equal(LevelManager.Levels.MiamiWorkshop, WorkshopController.GetCurrentBackTid());
                Assert.Empty(WorkshopController.GetItemsList());
                Click(play, 1100, 340);
                play.Key(KeyCode.G, 2).Key(KeyCode.A, 2);
                var listed = WindowsController.Instance.ToolSelectorWindow.GetAllItemsList().Where(i => i.Clip.activeInHierarchy);
                Assert.Equal(new[] { "GasTrap" }, listed.Select(i => i.GetName()));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void ItemsAreSelectedMovedDeletedFlippedAndDeepened()
        {
            using (var play = Place(Place(OpenCatalogue(Start()), Cop, 400, 500), GasTrap, 1000, 500))
            {
                Drag(play, 400, 500, 450, 550);
                Assert.Equal(new Vector3(-190, 190, 0), Item("Cop").Clip.transform.position);
                Click(play, 1000, 500, 0, KeyCode.LeftControl);
                Assert.True(Item("GasTrap").GetData().IsSelected);
                Click(play, 800, 650);
                Assert.False(Item("GasTrap").GetData().IsSelected);
                // A Ctrl box from its press corner over both selects them; a Ctrl+Shift box over the trap deselects it.
                Drag(play, 370, 640, 1050, 450, KeyCode.LeftControl);
                Assert.True(Item("Cop").GetData().IsSelected && Item("GasTrap").GetData().IsSelected);
                Drag(play, 1100, 450, 900, 600, KeyCode.LeftControl, KeyCode.LeftShift);
                Assert.False(Item("GasTrap").GetData().IsSelected);
                play.Key(KeyCode.Delete, 3);
                Assert.Equal(new[] { "GasTrap" }, WorkshopController.GetItemsList().Select(e => e.Clip.name));
                Click(Click(play, 1000, 500, 1), 1150, 500);
                Click(Click(play, 1000, 500, 1), 1150, 450);
                Assert.Equal("Depth: 1", play.Text("ContexMenuWindow(Clone)/DragContent/DepthLabel"));
                var data = SpawnerConverterController.ConvertUObjectToData(Item("GasTrap").GetData().UobjRef);
                Assert.True(data.IsFlipped && data.Depth == 1);
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void SavedLevelLoadsBackAsItWasSavedAndPlaysInTheGame()
        {
            string saved, dir;
            using (var play = Start())
            {
                saved = MakeLevel(play);
                dir = play.DataDir;
                Assert.Equal(new[] { "Player", "Crowd", "Node", "GasTrap" }, WorkshopController.GetItemsList().Select(e => e.Clip.name));
            }
            Assert.Contains("<Label>Crowd</Label>", saved);
            Assert.DoesNotContain("Cop", saved);
            using (var play = OpenCatalogue(Start(dir)))
            {
                Click(play, Load, Row);
                Assert.Equal(new[] { "Crowd", "GasTrap", "Node", "Player" }, WorkshopController.GetItemsList().Select(e => e.Clip.name).OrderBy(n => n));
                File.Delete(Path.Combine(dir, "test2.xml"));
                Click(play, Save, Row);
                Assert.Equal(saved, File.ReadAllText(Path.Combine(dir, "test2.xml")));
                Assert.Empty(play.Errors);
                // The game screen that the board's Start shows (Gui.ShowScreen(GameScreen)), on a new saved game.
                Assets.Scripts.Controllers.Game.SaveGame.SaveGameController.Instance.CreateNewSaveGameData();
                AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenGame;
                play.Scene("MainMenu", 120);
                AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
                Assert.False(GameController.Instance.IsWorkshop);
                Assert.Contains(TargetController.GetAllTargets(), t => t.transform.position == new Vector3(160, 140, 0));
                Assert.Contains(UObjectsController.GetList(), o => o.Clip != null && o.Clip.name == "GasTrap" && (Vector2)o.Clip.transform.position == new Vector2(360, 140));
                Assert.Contains(Object.FindObjectsOfType<SpawnerNpc>(), n => n.Name == "Crowd" && n.transform.position == new Vector3(10, 240, 0));
                Assert.IsType<Assets.Scripts.Char.CharLogic>(NpcController.GetPlayer().BaseAiComp);
                Assert.Empty(play.Errors);
                GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu);
                play.Frames(120);
            }
        }

        [Fact]
        public void LevelSavedOnAnotherBackgroundLoadsOnIt()
        {
            string dir;
            using (var play = Click(OpenCatalogue(Start()), Miami, Row))
            {
                MakeLevel(play);
                dir = play.DataDir;
            }
            using (var play = OpenCatalogue(Start(dir)))
            {
                Click(play, Load, Row).Key(KeyCode.I);
                Assert.Equal("Background: MiamiWorkshop\nItems: 4\nSelected: 0", play.Text("InformationWindow(Clone)/DragContent/Text"));
                Assert.Empty(play.Errors);
            }
        }

        [Fact]
        public void PublishCreatesAWorkshopItemThatAQueryLists()
        {
            using (var play = Place(OpenCatalogue(Start()), Node, 800, 500))
            {
                Click(play, Publish, Row).Frames(10);
                Assert.True(play.Logged("[3404 - SubmitItemUpdateResult_t] - k_EResultOK"));
                Assert.True(play.Logged("[1001] state="));
                Assert.Equal(File.ReadAllText(Path.Combine(play.DataDir, "test2.xml")),
                    File.ReadAllText(Path.Combine(play.DataDir, "steam", "workshop", "1001", "content", "level")));
                Assets.Scripts.Controllers.Engine.WorkshopController.LoadWorkshopUGC();
                play.Frames(2);
                Assert.True(play.Logged("[1001] state=k_EItemStateSubscribed, k_EItemStateInstalled curstate=Downloaded"));
                Assert.Empty(play.Errors);
            }
        }

        [Theory]
        [InlineData("Cop", "Cop")]
        [InlineData("NoSuchType", "Normal")]
        [InlineData("", "Normal")]
        public void ConverterKeepsNpcSpawnersAndFallsBackToNormalAi(string aiType, string expected)
        {
            using (var play = Start())
            {
                var spawner = new GameObject("S").AddComponent<SpawnerNpc>();
                var data = new NpcSpawnerData { Position = new Vector3(1, 2, 0), Pathes = new[] { "Chik" }, NpcAiType = aiType, MaxNpcCount = 3 };
                SpawnerConverterController.CopyNpcSpawnerData(data, spawner);
                var back = SpawnerConverterController.ConvertSpawnerNpc(spawner);
                Assert.Equal(expected, back.NpcAiType);
                Assert.Equal(data.Position, back.Position);
                Assert.Equal(data.Pathes, back.Pathes);
                Assert.Equal(3, back.MaxNpcCount);
            }
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not xml")]
        public void MissingOrBrokenLevelFileLoadsAsNothing(string content)
        {
            using (var play = new Play())
            {
                if (content != null) File.WriteAllText(Path.Combine(play.DataDir, "broken.xml"), content);
                Assert.Null(WorkshopFileController.LoadXmlLevel("broken"));
            }
        }
    }
}
