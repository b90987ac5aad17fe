/*
 * Static start-up for the workshop scene, called from EnterPointWorskshop.Awake. Init brings up
 * core managers, the display and saved options, then loads the level. It then starts the gameplay,
 * GUI and input controllers, marking the game as a workshop before GameController.Init.
 * ChangeBackground swaps the loaded level at runtime: it clears edited items, targets and objects,
 * loads the new level and re-initialises the controllers that hold level content.
 */
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.Core.TaskManager;
using App.Core.InputManager;
using Assets.Scripts.Core.AlignManager;
using Assets.Scripts.Core.DisplayManager;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop
{

    public class ApploaderWorkshop
    {
        public static ApploaderWorkshop enterPoint;
        public static GameObject enterPointGO;
        public static TaskExecutor taskManager = new TaskExecutor();
        /// <summary>
        /// The level that Init loads.
        /// </summary>
        private static LevelManager.Levels _level = LevelManager.Levels.OpenAirWorkshop;

        public static bool Init()
        {
            // Requires a scene object named "EnterPoint" with an EnterPointWorskshop component;
            // without one, Init throws before any manager starts.
            EnterPointWorskshop enter = GameObject.Find("EnterPoint").GetComponent<EnterPointWorskshop>();

            FrameCreator.Init();
            InputButtonSignController.Instance.Init();
            InputButtonSignController.Instance.Init();
            GOManager.Init();
            // The ScreenOverride components are truncated to ints, e.g. 1280.0 becomes 1280.
            DisplayController.Init(enter.Override, (int)enter.ScreenOverride.x, (int)enter.ScreenOverride.y);

            // Options must load before the next line reads Language; SetLanguage then replaces the
            // localisation that Awake set from the inspector.
            GameOptionsController.Instance.LoadGameOptions();
            GameObject.Find("EnterPoint").GetComponent<EnterPointWorskshop>().SetLanguage(GameOptionsController.Instance.Language);
            ItemTemplateList.Instance.Create();

            AlignerController.Init();
            AlignerController.UpdateEditorScene();
            WorkshopController.Init();
            LevelManager.LoadLevel(_level);

            TargetController.Init();
            NpcController.Init();
            NpcVehicleController.Instance.Init();
            SpawnerController.Init();
            Gestures.Reset();

            App.View.Gui.Init(0);
            App.View.Gui.InitMainScreens();
            // Set before GameController.Init so that initialisation already sees the workshop
            // flag.
            GameController.Instance.IsWorkshop = true;
            GameController.Init();
            WorkshopInputController.Init();
            WindowsController.InitWindows();
            UObjectsController.Init();
            Screen.showCursor = true;
            // Always returns true.
            return true;
        }
        public static void ChangeBackground(LevelManager.Levels levelToLoad)
        {
            Debug.Log("WorkshopController.GetCurrentBackTid() " + WorkshopController.GetCurrentBackTid());
            Debug.Log("levelToLoad" + levelToLoad);
            // Returns early when the requested level is already current, so picking the same
            // background clears nothing.
            if (WorkshopController.GetCurrentBackTid() == levelToLoad)
                return;
            Debug.Log("Passed");
            WorkshopController.ClearAllEditItems();
            TargetController.DestroyAllTarget();
            UObjectsController.DestroyAllUObject();
            // The tid is stored before LoadLevel, so GetCurrentBackTid already reports the new
            // level while it loads and the controllers re-initialise.
            WorkshopController.SetCurrentBackTid(levelToLoad);
            Debug.Log("ChangeBackground: " + levelToLoad);
            LevelManager.LoadLevel(levelToLoad);
            // Only these three controllers are re-initialised; the NPC, spawner, GUI and input
            // controllers set up in Init keep their state.
            TargetController.Init();
            GameController.Init();
            UObjectsController.Init();
        }
    }
}
