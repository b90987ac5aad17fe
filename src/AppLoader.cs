/*
 * Boots a level that is started directly from its own scene. It reads the EnterPoint component for
 * display and level settings and starts the core managers. Save data is loaded, and created when
 * it is absent, before LoadLevel runs. The level controllers are then started,
 * EnterPoint.appIsInit is set only after GameController.Init, and the level list is built last.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.AlignManager;
using Assets.Scripts.Core.DisplayManager;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Item;
using UnityEngine;

public static class AppLoader
{
  public static bool Init()
  {
    // Throws if the scene has no object named EnterPoint, or if that object lacks the component.
    var enterPoint = GameObject.Find("EnterPoint").GetComponent<EnterPoint>();
    GOManager.Init();
    FrameCreator.Init();
    InputButtonSignController.Instance.Init();
    DisplayController.Init(enterPoint.Override, (int)enterPoint.ScreenOverride.x, (int)enterPoint.ScreenOverride.y, 1.0f);
    ItemTemplateList.Instance.Create();
    // Started directly, the level still needs the save that the main menu would have loaded.
    SaveGameController.Instance.Load();
    if (!SaveGameController.Instance.SaveGameDataExists()) SaveGameController.Instance.CreateNewSaveGameData();
    LevelManager.LoadLevel(enterPoint.Level);
    AlignerController.UpdateEditorScene();
    AreaManager.Init();       
      

    TargetController.Init();
    
    

    AlignerController.Init();
    NpcController.Init();

    UObjectsController.Init();
    NpcVehicleController.Instance.Init();
    SpawnerController.Init();

    GameController.Init();
    EnterPoint.appIsInit = true;

    LevelManager.InitLevelList();
    return true;
  }
}
