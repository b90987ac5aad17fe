/*
 * Starts the main menu scene, and through StartGame a level launched from it. Init sets up
 * localisation, frame updates, achievement tasks, input, display, options, aligners, lights, the
 * level list and the save. It then shows one screen chosen by the static appLoaderAction and
 * resets that field to No, so a request made before the scene loads is acted on once. StartGame
 * loads the level named in the save data and starts the level controllers in a fixed order.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.AlignManager;
using Assets.Scripts.Core.DisplayManager;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Item;
using UnityEngine;

public static class AppLoaderMainMenu
{
    /// <summary>
    /// Other code sets this before the menu scene loads, and Init reads it once; with No, Init
    /// shows no screen.
    /// </summary>
    public enum AppLoaderAction
    {
        No,
        OpenTitleMenu,
        OpenGame,
        ShowSplash,
        OpenBoardScreen,
        WinScreen,
        CutsceneMenu
    }


    public static EnterPointMainMenu enterPoint;

    public static GameObject enterPointGO;

    /// <summary>
    /// Defaults to OpenTitleMenu, so the first load shows the title screen.
    /// </summary>
    public static AppLoaderAction appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
    public static TaskExecutor taskManager = new TaskExecutor();
    
    public static bool Init()
    {

        
        
        enterPointGO = GameObject.Find("EnterPoint");
        // Both values are kept in static fields; PlayMusic parents a new object under
        // enterPointGO, so Init must run before it.
        enterPoint = enterPointGO.GetComponent<EnterPointMainMenu>();
        Localisator.Init();
        FrameCreator.Init();

        // Queued in this order: the achievement Init, a check through IsInitAchievements, then the
        // PlayGame state report.
        taskManager.AddInstantTask(new TaskAction(AchievementController.Instance.Init));
        taskManager.AddTask(new TaskFunction(AchievementController.Instance.IsInitAchievements));
        taskManager.AddInstantTask(new TaskAction(() =>
                                                  {
                                                    AchievementController.Instance.ProcessAchievement(
                                                                   SteamStatsAndAchievements.EClientGameState.
                                                                                             PlayGame);
                                                  }));



        InputButtonSignController.Instance.Init();
        GOManager.Init();
        DisplayController.Init(enterPoint.Override,
                               (int)                     enterPoint.ScreenOverride.x,
                               (int)                     enterPoint.ScreenOverride.y, 1.0f);

        // Options are loaded before SetLanguage so that the saved language is applied.
        GameOptionsController.Instance.LoadGameOptions();

        GameObject.Find("EnterPoint").GetComponent<EnterPointMainMenu>().SetLanguage(GameOptionsController.Instance.Language);

        ItemTemplateList.Instance.Create();

        AlignerController.Init();

        AlignerController.UpdateEditorScene();
        AlienFXLightsController.Instance.Init();

        AlienFXLightsController.Instance.PlayPoliceLight();

        LevelManager.InitLevelList();


        // The save is loaded before CheckOpenAfterPartyLevels and before any screen is shown.
        SaveGameController.Instance.Load();
        SaveGameController.Instance.CheckOpenAfterPartyLevels();

        App.Core.InputManager.Gestures.Reset();

        App.View.Gui.Init(0);
        App.View.Gui.InitMainScreens();
        
        Screen.showCursor = true;
        // The splash, title and board screens also start the menu music, while the game and win
        // screens do not.
        if (appLoaderAction.Equals(AppLoaderAction.ShowSplash))
        {
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.SplashScreen, null, false, false, false);
            appLoaderAction = AppLoaderAction.No;
            PlayMusic();

        }
        else if (appLoaderAction.Equals(AppLoaderAction.OpenGame))
        {
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.GameScreen, null, true, false, false);
            appLoaderAction = AppLoaderAction.No;
        }

            
        else if (appLoaderAction.Equals(AppLoaderAction.OpenTitleMenu))
        {
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.TitleScreen, null, true, false, false);
            appLoaderAction = AppLoaderAction.No;
            PlayMusic();
        } 
        else if (appLoaderAction.Equals(AppLoaderAction.OpenBoardScreen))
        {
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.BoardSceeen, null, true, false, false);
            appLoaderAction = AppLoaderAction.No;
            PlayMusic();

        }
        else if (appLoaderAction.Equals(AppLoaderAction.WinScreen))
        {
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.WinScreen, null, true, false, false);
            appLoaderAction = AppLoaderAction.No;
        }
        else if (appLoaderAction.Equals(AppLoaderAction.CutsceneMenu))
       {
            // The cutscene request reuses the title screen, then opens its options and the
            // cutscene menu on top.
            App.View.Gui.ShowScreen(App.View.Gui.ScreenType.TitleScreen, null, false, false, false);
            App.View.Gui.TitleScrn.ShowOptions();

            App.View.Gui.TitleScrn.cutsceneMenu.Show();
            appLoaderAction = AppLoaderAction.No;
        }
    return true;
    }

    /// <summary>
    /// Relies on the save data that Init has already loaded. IsWorkshop is cleared before
    /// GameController.Init. Workshop objects from "test2" are loaded and generated before the auto
    /// spawners are launched, and appIsInit is set last.
    /// </summary>
    public static void StartGame()
    {
        LevelManager.LoadLevel(SaveGameController.Instance.GetSaveGameData().GetLevel());

        AreaManager.Init();


        TargetController.Init();


        NpcController.Init();

        UObjectsController.Init();
        NpcVehicleController.Instance.Init();
        SpawnerController.Init();
        GameController.Instance.IsWorkshop = false;
        GameController.Init();
        LevelManager.LoadWorkshopXmlObjects("test2");
        LevelManager.GeneretaWsItems();
        SpawnerController.Instance.LaunchAllAutoSpawn();
        EnterPoint.appIsInit = true;
    }

    /// <summary>
    /// Needs enterPointGO from Init; it plays M_MAIN_MENU on the Menu channel.
    /// </summary>
    public static void PlayMusic()
    {
        var tempGameObject = new GameObject();
        GOManager.SetParent(enterPointGO, tempGameObject);
       
        AudioController.Instance.PlayAudio(AudioController.Instance.M_MAIN_MENU, AudioController.ChannelTypeE.Menu, true, false);

    }
}
