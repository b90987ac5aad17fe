/*
 * Runs one game level as a process-wide singleton. Init is called on each level load: it finds
 * scene objects by name under AssetRoot, resets score and timers, and registers per-frame
 * callbacks for the pause check and the falling time bonus. During play, other code reports kills
 * and score to it, along with bodies for police investigation and the arrested NPC, and asks it to
 * flash the screen or show newspaper tips. A level ends through WinGame, which writes results into
 * the save data, or through ShowMessage with Dead or Busted, whose window restarts the level via
 * ReloadLevel. ReloadLevel and QuitLevel fade in the logo, then tear down NPCs, objects, weapons
 * and GUI controllers before loading the next scene.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Game.Combo;
using Assets.Scripts.Controllers.Game.TriggerController;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.Game.Twitch;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Controllers.TargetTween;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;
using Assets.Scripts.Cutscene;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class GameController
    {
        /// <summary>
        /// The single instance lives in a static field, so it survives scene loads; scene
        /// references are found again in each Init, while fields Init does not reset (seed, player
        /// type, cheat flags set elsewhere) carry over.
        /// </summary>
        private static readonly GameController _instance = new GameController();

        public static GameController Instance { get { return _instance; } }

        public GameObject AssetRoot;
        public GameObject LevelContainer;
        public GameObject AstarContainer;
        public GameObject RoomNodesContainer;
        public GameObject ObjectsContainer;
        public GameObject DynamicObjectsContainer;
        public GameObject UObjectsContainer;
        public GameObject UObjectsDynamicContainer;
        public GameObject GuiContainer;
        public GameObject NpcContainer;
        public GameObject WallsContainer;
        public GameObject AudioTriggerContainers;
        public GameObject LogoBg;
        public GameObject PauseWindow;

        public ScoreGui MainScreenScore;
        public NewspaperMessage NewsTipWindow = new NewspaperMessage();

        public bool PlayerCanAttack = true;
        public bool PlayerCanUse = true;
        public bool PlayerCanControll = true;
        public tk2dSprite ScreenFlashSprite;
        public tk2dSprite RedFlashSprite;
        /// <summary>
        /// Time bonus: Init sets it to 3000, DecreseTimeScore lowers it by 0.01 each fixed update
        /// until the win, and it is added to the score in WinGame.
        /// </summary>
        public float TimeScore = 3000;
        private WordsGuiManager _windowManager;
        public bool IsDoctorInLevel;
        public bool IsWinGame;
        public bool IsWinGameWithCheat;
        private int _score;
        private int _score_kills;
        private int _score_combo;
        private int _score_traps;
        private int _score_escape;
        private int _killed;
        public int CopMaxChaseTimer;
        /// <summary>
        /// Despite its name, true means the Escape or menu button may open the pause window;
        /// CheckPause returns early while it is false. Init sets it to true once setup is done, and
        /// ShowMessage, ReloadLevel and QuitLevel set it to false.
        /// </summary>
        private bool _cantTriggerPause = true;
        /// <summary>
        /// Bodies reported to the police. AddInvestigationBody keeps it free of duplicates, and
        /// ReSearchInvestigationList rebuilds it from NPC status.
        /// </summary>
        private List<NpcBase> _bodiesToInvestigateList = new List<NpcBase>();
        private bool _searchforPause = true;
        /// <summary>
        /// Zero means no seed has been chosen yet. Init draws a new one only then, so a reload
        /// keeps the same seed unless ReloadLevel(true) draws a fresh one first.
        /// </summary>
        private int _currentGameSeed;

        public bool IgnorePauseCheck;
        public bool IgnoreControllCheck;

        public bool Paused;
        public bool Muted;
        public bool GameMessageTriggered;
        public bool IsWorkshop = false;


        public NpcBase PoliceArrestNpc;
        public UObjectBase invisibleItemSpawner = null;

        private StatusBarController statusBarController;
        /// <summary>
        /// Static, so the chosen character type persists across level loads. WinGame records it as
        /// a completed character.
        /// </summary>
        private static NpcStatusData.PlayerTypeE currentPlayerType = NpcStatusData.PlayerTypeE.Common;
        private ScreenInventory screenInventory = new ScreenInventory();
        private ComboController comboController = new ComboController();

        /// <summary>
        /// Records the last message passed to ShowMessage; it starts as No.
        /// </summary>
        private ShowMessageE _currentMessage = ShowMessageE.No;

        public FindItemController findItemController = new FindItemController();

        private bool playCutscene;

        /// <summary>
        /// Incremented once per normal frame by CheckPause, even while paused. WinGame copies it
        /// into FinishTime as the level time.
        /// </summary>
        public int timeCounter = 0;
        public int FinishTime = 0;
        public TwitchIRC twitchIRC;

        TaskExecutor taskManager = new TaskExecutor();
        /// <summary>
        /// Translated once, when the static instance is built, so it uses the language active at
        /// that moment.
        /// </summary>
        private string _anyKeyToRestart = Lang.Transl("PRESS ANY KEY TO RESTART").ToUpper();

        /// <summary>
        /// Dead and Busted prefabs are loaded in Init with a language suffix; ShowMessage
        /// instantiates a copy of them.
        /// </summary>
        private GameObject _deadMessage;
        private GameObject _bustedMessage;

        public GameObject autosaveLogo;

        private ComboTableController comboTableController;

        private LevelObjectiveController _levelObjectiveController;

        private int currentLevelNum = 0;

        public Combo.GuiComboController guiComboController;

        public GameController()
        {
        }

        /*--------------------------------------------------------------------------------------------*/
        // #Initialization
        /*--------------------------------------------------------------------------------------------*/

        public static void Init()
        {
            // Collision layers are set first, before any level object is looked up.
            _instance.IgnoreCollisionMasks();
            if (_instance._currentGameSeed == 0)
            {
                RandomizeGameSeed();
            }
            _instance.AssetRoot = GameObject.Find("AssetRoot");
            // The containers form a path from AssetRoot: Level holds Astar, Objects, Walls,
            // UObjectsContainer and NpcContainer, and the two DynamicZ children are one level
            // deeper. Each lookup depends on the one before it.
            _instance.LevelContainer = GOManager.GetChildByName(_instance.AssetRoot, "Level");
            _instance.AstarContainer = GOManager.GetChildByName(_instance.LevelContainer, "Astar");
            _instance.RoomNodesContainer = GOManager.GetChildByName(_instance.AstarContainer, "RoomNodesParent");
            _instance.ObjectsContainer = GOManager.GetChildByName(_instance.LevelContainer, "Objects");
            _instance.DynamicObjectsContainer = GOManager.GetChildByName(_instance.ObjectsContainer, "DynamicZ");
            _instance.WallsContainer = GOManager.GetChildByName(_instance.LevelContainer, "Walls");
            _instance.UObjectsContainer = GOManager.GetChildByName(_instance.LevelContainer, "UObjectsContainer");
			_instance.AudioTriggerContainers = GOManager.GetChildByName (_instance.LevelContainer, "AudioTriggerContainers");
            _instance.UObjectsDynamicContainer = GOManager.GetChildByName(_instance.UObjectsContainer, "DynamicZ");
            _instance.NpcContainer = GOManager.GetChildByName(_instance.LevelContainer, "NpcContainer");
            _instance.GuiContainer = GOManager.GetChildByName(_instance.AssetRoot, "Gui");
            _instance.LogoBg = GOManager.GetChildByName(_instance.GuiContainer, "LogoBg");
            _instance.MainScreenScore = GOManager.GetChildByName(_instance.GuiContainer, "GuiScore").GetComponent<ScoreGui>();
            _instance.ScreenFlashSprite = GOManager.GetChildByName(_instance.GuiContainer, "Flash").GetComponent<tk2dSprite>();
            _instance.RedFlashSprite = GOManager.GetChildByName(_instance.GuiContainer, "RedLight").GetComponent<tk2dSprite>();
            _instance.NewsTipWindow.Init(GOManager.GetChildByName(_instance.GuiContainer, "NewspaperWindow"));
            _instance.statusBarController = GOManager.GetChildByName(_instance.GuiContainer, "StatusBarContainer").GetComponent<StatusBarController>();
            _instance.PauseWindow = GOManager.LoadFromResources("Gui/Menu");
            _instance.PauseWindow.gameObject.SetActive(false);
            _instance.ScreenFlashSprite.gameObject.SetActive(false);
            _instance.screenInventory.Init();
            // The whole level sits at Z 100 and the objects container at 95. The per-object Z
            // updates below work relative to these parents.
            GOManager.SetZ(_instance.AssetRoot,100.0f);
            GOManager.SetZ(_instance.ObjectsContainer,95.0f);
            _instance._deadMessage = GOManager.Load("Gui/Dead" + GetLanguagePrefix());
            _instance._bustedMessage = GOManager.Load("Gui/Busted" + GetLanguagePrefix());
            _instance.UpdateWallsZIndex();
            _instance.MainScreenScore.Init();
            _instance.MainScreenScore.gameObject.SetActive(true);

            _instance.UpdateUObjectsZIndex();
            _instance.UpdateObjectsZIndex();

            if (!_instance.IsWorkshop)
                _instance.PlayLevel1Music();

            _instance._cantTriggerPause = false;
            _instance.PlayerCanControll = false;
            _instance.Paused = false;
            _instance.GameMessageTriggered = false;
            _instance._score = 0;
            _instance._killed = 0;
            _instance.TimeScore = 3000;
            // Reset on every Init, because the singleton keeps the values from the previous level.
            _instance.CopMaxChaseTimer = 300; // Выставляем на максимум, если прошел тирмер, то знач надо сбросить и работает дальше.
            _instance.IsWinGame = false;
            _instance.IsWinGameWithCheat = false;
            _instance._score_kills = 0;
            _instance._score_combo = 0;
            _instance._score_traps = 0;
            _instance._score_escape = 0;
            _instance.timeCounter = 0;
            _instance.FinishTime = 0;

            // Removing before adding keeps a repeated Init from registering the same callback
            // twice, which would double the time-bonus decrement and the frame counter.
            FrameCreator.RemoveFixed(DecreseTimeScore);
            FrameCreator.RemoveNormal(CheckPause);

            FrameCreator.AddFixed(DecreseTimeScore);
            FrameCreator.AddNormal(CheckPause);

			AudioController.Instance.StopAudio (AudioController.Instance.S_POLICERADIO);
			AudioController.Instance.StopAudio (AudioController.Instance.M_PSYCHO);

            TargetController.NeedRescanAstar();
            if (!_instance.IsWorkshop)
                TriggerController.TriggerController.Instance.CreateTriggerListenersAccordinglyToLevel();

            Instance.GetComboController();

            // Control and the pause trigger are turned back on only after setup, so input during
            // Init cannot pause a half-built level.
            _instance.PlayerCanControll = true;
            _instance._cantTriggerPause = true;

            if (App.View.Gui.GameScrn != null)
            {
                // LevelIsInit is queued in the task executor behind a pause of 90, so the game
                // screen is told about the level after a delay rather than immediately.
                _instance.taskManager.Pause(90);
                _instance.taskManager.AddInstantTask(new TaskAction(() =>
                {
                    App.View.Gui.GameScrn.LevelIsInit();
                }));
            }

            _instance._levelObjectiveController =
                GOManager.LoadFromResources("Gui/LevelObjective")
                    .GetComponent<LevelObjectiveController>();
            _instance._levelObjectiveController.Init();

            _instance.findItemController.Init();

            if (!_instance.IsWorkshop)
            {
                SaveGameData model = SaveGameController.Instance.GetSaveGameData();
                // Remembered for ReloadLevel, which writes it back into the save data so a restart
                // replays this same level.
                _instance.currentLevelNum = model.CurrentLevelNum;
            }

            // Level status flags from LevelManager switch optional features per level: credits
            // here, the 2x camera zoom and Twitch integration below.
            if (LevelManager.CompareToStatus(
                _instance.currentLevelNum, LevelManager.LevelStatusE.ShowCredits))
            {
                GameObject credits = GOManager.GetChildByName(_instance.GuiContainer, "Credits");

                if (credits != null)
                {
                    credits.SetActive(true);
                }
            }

            _instance.autosaveLogo =
                GOManager.LoadFromResources("Gui/GuiContainer/AutoSaveAnimationSmall");
            GOManager.SetParent(
                _instance.GuiContainer, _instance.autosaveLogo, false);
            GOManager.SetPosition(
                Instance.autosaveLogo, new Vector3(620f, 20f, 0f), true);
            _instance.autosaveLogo.SetActive(false);

            _instance.comboTableController = new ComboTableController();
            _instance.comboTableController.Init(_instance.GuiContainer);

            // The objective text is set and the panel is reparented under the GUI at Z 0 with unit
            // scale, then hidden until something shows it.
            _instance._levelObjectiveController.ShowObjectiveText(
                Lang.Transl(LevelManager.LevelMessage));
            GOManager.SetParent(
                _instance.GuiContainer,
                _instance._levelObjectiveController.gameObject,
                false);
            GOManager.SetZ(
                _instance._levelObjectiveController.gameObject, 0, true);
            _instance._levelObjectiveController.transform.localScale =
                Vector3.one;
            _instance._levelObjectiveController.Hide();

            if (LevelManager.CompareToStatus(
                _instance.currentLevelNum, LevelManager.LevelStatusE.ZoomFactor2x))
            {
                tk2dCamera camera =
                    GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
                camera.ZoomFactor = 2.0f;
            }

            if (!_instance.IsWorkshop)
            {
                _instance.twitchIRC = GameObject.Find("TwitchController").GetComponent<TwitchIRC>();
                _instance.twitchIRC.Init();

                TwitchInteractionController.Instance.Init();

                // The Twitch controller is always initialised outside the workshop, and then
                // disabled on levels whose status lacks TwitchIntegration.
                if (!LevelManager.CompareToStatus(
                    _instance.currentLevelNum,
                    LevelManager.LevelStatusE.TwitchIntegration))
                {
                    TwitchInteractionController.Instance.Disable();
                }

                AlienFXLightsController.Instance.Init();
            }

            _instance.guiComboController = new Combo.GuiComboController();
			_instance.guiComboController.Init();

            GameOptionsController.Instance.CheckFullscreen();
        }

        public static void RandomizeGameSeed()
        {
            // Casting the tick count to int keeps only its low 32 bits, so the seed can be
            // negative.
            _instance._currentGameSeed = (int) DateTime.Now.Ticks;
        }

        public int GetCurrentGameSeed()
        {
            return _instance._currentGameSeed;
        }
        /// <summary>
        /// Adds each NPC through the single-NPC overload, so duplicates are skipped the same way.
        /// </summary>
        public void AddInvestigationBody(List<NpcBase> npcList)
        {
            foreach (NpcBase npc in npcList)
            {
                AddInvestigationBody(npc);
            }
        }

        public void AddInvestigationBody(NpcBase npc)
        {
            // Only the first add marks the NPC as reported to the cops; adding it again changes
            // nothing.
            if (!_bodiesToInvestigateList.Contains(npc))
            {
                npc.StatusData.IsReportedToCops = true;
                _bodiesToInvestigateList.Add(npc);
            }
        }

        public void ReSearchInvestigationList()
        {
            // Rebuilt from scratch: every NPC whose status is ReportedButNotCovered goes back into
            // the list.
            _bodiesToInvestigateList.Clear();
            foreach (NpcBase item in NpcController.GetNpcList())
            {
                if (NpcStatusDataController.CompareToStatus(item, NpcStatusDataController.StatusE.ReportedButNotCovered))
                    _bodiesToInvestigateList.Add(item);
            }
        }

        public void CheckAmbulance()
        {
            // With no spec NPCs on the level, every NPC not carrying a body has its
            // UnderInvestigation flag cleared.
            if(NpcController.GetSpecList().Count <= 0)
                NpcController.GetNpcList().ForEach(e =>
                {
                    if (e.StatusData.CarryingNpc == null)
                        e.StatusData.UnderInvestigation = false;
                });

            List<NpcAiController.NpcAiTypeE> repeat = new List<NpcAiController.NpcAiTypeE>();

            int count = NpcController.GetNpcList()
                .Count(e => NpcStatusDataController.CompareToStatus(e, NpcStatusDataController.StatusE.ReportedButNotCovered));
            if (count > 0)
            {
                // At most four doctors are sent. For example, 6 reported bodies give count 4, and
                // the vehicle is asked to drive in with Doctor four times.
                count = Mathf.Clamp(count, 0, 4);
                repeat.AddRange(Enumerable.Repeat(NpcAiController.NpcAiTypeE.Doctor, count));

                NpcVehicleBaseAi vehicleBaseAi =
                     NpcVehicleController.Instance.DriveInNpcVehicleSub(
                         NpcVehicleBaseAi.VehicleAiSubTypeE.Doctor, repeat, string.Empty);

                // When a vehicle is returned, it drives out under the OnAllSpawnedNpcNull
                // condition, with 0 as the second argument.
                if (vehicleBaseAi != null)
                    vehicleBaseAi.SetDriveOutCondition(
                        NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
            }
        }
        public List<NpcBase> GetInvestigationBodyList()
        {
            return _bodiesToInvestigateList;
        }

        /*--------------------------------------------------------------------------------------------*/
        // #Main logic
        /*--------------------------------------------------------------------------------------------*/

        public static void SwitchMute()
        {
            // Unmuting sets fixed volumes, effects 1.0 and music 0.5; it does not restore the
            // levels that were set before muting.
            Instance.Muted = !Instance.Muted;
			if (Instance.Muted) {
				AudioController.Instance.SetAudioVolumeAll (AudioController.ChannelTypeE.Effects, 0.0f);
				AudioController.Instance.SetAudioVolumeAll (AudioController.ChannelTypeE.Music, 0.0f);
			} else {
				AudioController.Instance.SetAudioVolumeAll (AudioController.ChannelTypeE.Effects, 1.0f);
				AudioController.Instance.SetAudioVolumeAll (AudioController.ChannelTypeE.Music, 0.5f);
			}
        }

        public static void FadeInLogo(Action onFadeIn)
        {
            // The logo starts fully transparent and active, and OnFadeOut runs when the Alpha
            // tween ends. LogoBg stays active afterwards, so the screen remains covered while
            // ReloadLevel and QuitLevel load a scene in the callback.
            Alpha alpha = new Alpha(_instance.LogoBg);
            alpha.SetAlpha(0);
            _instance.LogoBg.SetActive(true);

            alpha.OnFadeOut = () =>
            {
                if (onFadeIn != null)
                {
                    onFadeIn();
                }

                alpha.Destruct();
            };

            alpha.FadeOut(1, 10, 0);
        }
        public static void FadeOutLogo(Action onFadeOut)
        {
            // Starts from alpha 1, and unlike FadeInLogo it deactivates LogoBg when the tween
            // ends, before calling the caller's action.
            Alpha alpha = new Alpha(_instance.LogoBg);

            alpha.SetAlpha(1);
            _instance.LogoBg.SetActive(true);

            alpha.OnFadeOut = () =>
            {
                _instance.LogoBg.SetActive(false);

                if (onFadeOut != null)
                {
                    onFadeOut();
                }

                alpha.Destruct();
            };

            alpha.FadeOut(0, 10, 10);
        }

        public static void CheckPause()
        {
            _instance.timeCounter++;

            // IgnorePauseCheck acts once: any early return clears it, so it suppresses a single
            // frame's check. The frame counter above still advances on paused frames.
            if (_instance.IgnorePauseCheck || _instance.Paused || !_instance._cantTriggerPause || (App.View.Gui.Shadow != null && App.View.Gui.Shadow.IsShow()))
            {
                _instance.IgnorePauseCheck = false;
                return;
            }

            bool canShowPauseWindow = false;
            if (Input.GetKeyDown(KeyCode.Escape) || (InControl.InputManager.ActiveDevice != null && InControl.InputManager.ActiveDevice.MenuWasPressed))
            {
                canShowPauseWindow = true;
            }

            if (canShowPauseWindow)
            {
                // Opens the GUI pause screen when one exists and is initialised; otherwise it
                // falls back to the PauseWindow prefab loaded in Init.
                if (App.View.Gui.GamePauseScrn != null && App.View.Gui.GamePauseScrn.IsInit())
                {
                    App.View.Gui.GamePauseScrn.Show();
                }
                else
                {
                    _instance.PauseWindow.SetActive(true);
                }
                _instance.Paused = true;
            }
        }

        /// <summary>
        /// Toggles only the PauseWindow prefab and the flag; GamePauseScrn is not touched.
        /// </summary>
        public void Pause()
        {
            _instance.PauseWindow.SetActive(true);
            _instance.Paused = true;
        }

        public void Play()
        {
            _instance.PauseWindow.SetActive(false);
            _instance.Paused = false;
        }

        public int GetScore()
        {
            return _instance._score;
        }

        public int GetKilled()
        {
            return _instance._killed;
        }

        /// <summary>
        /// Registered as a fixed-update callback in Init. It stops once IsWinGame is set, and it
        /// has no lower bound, so TimeScore can go below zero.
        /// </summary>
        public static void DecreseTimeScore()
        {
            if (Instance.IsWinGame) return;
            Instance.TimeScore -= 0.01f;
        }

        /// <summary>
        /// Each Add method adds to the running total and to one category bucket (kills, combo,
        /// traps or escape), then refreshes the on-screen score. The buckets feed the Score
        /// properties near the end of the class.
        /// </summary>
        public void AddScore(int score, string text = "")
        {
            _instance._score += score;
            _instance._score_kills += score;

            _instance.MainScreenScore.UpdateScore();

            ShowPlayerScore(score, text);
        }

        public void AddComboScore(int score, string text = "")
        {
            _instance._score += score;
            _instance._score_combo  += score;
            _instance.MainScreenScore.UpdateScore();
            
            ShowPlayerComboScore(score, text);
        }
        
        public void AddScoreTraps(int score, string text = "")
        {
            _instance._score += score;
            _instance._score_traps += score;

            _instance.MainScreenScore.UpdateScore();

            ShowPlayerScore(score, text);
        }
        public void AddScoreEscape(int score, string text = "")
        {
            _instance._score += score;
            _instance._score_escape += score;

            _instance.MainScreenScore.UpdateScore();
            ShowPlayerScore(score, text);
        }

        /// <summary>
        /// Points are shown above the player only while a player NPC exists.
        /// </summary>
        public void ShowPlayerScore(int score, string text)
        {
            NpcBase player = NpcController.GetPlayer();
            if (player != null)
                player.ShowPoints(score, text);
        }
        public void ShowPlayerComboScore(int score,string text)
        {
        }
        
        public void AddKilled()
        {
            _instance._killed += 1;
        }
        private void ShowAutoSaveLogo(bool state)
        {
            if (_instance.autosaveLogo != null)
            {
                _instance.autosaveLogo.SetActive(state);
            }
        }

        /// <summary>
        /// Kills every NPC that is not the player before declaring the win.
        /// </summary>
        public void WinTimerGame()
        {
            NpcController.GetNpcList().ForEach(e =>
            {
                if ((e.StatusData.IsPlayer == false))
                {
                    e.Kill();
                }
            });
            WinGame();
        }

        public void LooseGame()
        {
            ShowMessage(ShowMessageE.Dead);
        }

        public void WinGame()
        {
            NpcBase winner = NpcController.GetPlayer();
            Debug.Log("GameController::WinGame " + currentLevelNum + " " + (winner != null ? winner.StatusData.PlayerType.ToString() : "null"));
            // Set first, which stops DecreseTimeScore from changing the time bonus that is read
            // below.
            _instance.IsWinGame = true;

            if (SaveGameController.Instance.GetSaveGameData() != null)
            {
                SaveGameLevelData levelData =
                    SaveGameController.Instance.GetSaveGameData().GetCurrentLevelData();

                // A win flagged as cheated still advances to the next level below, but records no
                // completed character, time, score or achievements.
                if (levelData != null && !Instance.IsWinGameWithCheat)
                {
                    levelData.AddCompletedCharacter(CurrentPlayerType);

                    // Score and time
                    _instance.FinishTime = _instance.timeCounter;
                    levelData.Time = _instance.FinishTime;
                    // Both parts are floored before adding. For example, a score of 1500 and a
                    // TimeScore of 2987.456 store 1500 + 2987 = 4487.
                    int res_score = (int)(Mathf.Floor(_instance._score) + Mathf.Floor(Instance.TimeScore));
                    levelData.Score = res_score;

                    // Speedrunner Achievement                
                    if (_instance.FinishTime < 10800 && LevelManager.CompareToStatus(_instance.currentLevelNum,
                        LevelManager.LevelStatusE.CanBeCompletedIn3Min))
                        AchievementController.AchievementController.Instance.ProcessAchievement(
                            SteamStatsAndAchievements.EClientGameState.CompleteLevelIn3Min);

                    if (LevelManager.CompareToStatus(_instance.currentLevelNum,
                        LevelManager.LevelStatusE.CanProcessFinishLevelAchievements))
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievementFinishLevel();
                    }
                }
                SaveGameController.Instance.GetSaveGameData().NextLevel();
            }

            SaveGameController.Instance.Save();
            ShowAutoSaveLogo(true);
            TwitchInteractionController.Instance.Destruct();
            
            // When the played level number is 13, progress wraps to level 1, the save is written,
            // and the game returns to the title menu instead of playing the win behaviour.
            if (SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 13)
            {
                Debug.Log("SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 13");
                SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 1;
                SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = 1;
                AppLoaderMainMenu.enterPoint.Level = SaveGameController.Instance.GetSaveGameData().GetLevel();
                SaveGameController.Instance.Save();
                QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu, "MainMenu");
                return;
            }

            NpcController.CanPlayerControll(false);
            NpcBase player = NpcController.GetPlayer();
            if (player != null && player.BaseAiComp != null)
            {
                // The player is made unstunnable and unkillable before the win behaviour plays,
                // and the autosave logo is hidden again after a timer of 250.
                player.StatusData.IsStunable = false;
                player.StatusData.IsKillable = false;
                
                player.BaseAiComp.PlayWinGameBeh();
                
                player.AddTimer(250, () =>
                {
                    ShowAutoSaveLogo(false);
                }, true);
            }
            else
            {
                Debug.Log("GameController::WinGame player is null");
                // Without a player to play the win behaviour, the score message is shown directly.
                ShowMessage(ShowMessageE.Score);
            }
        }

        public void SetNewsPaperTip(NewspaperMessage.NewsTipE messageTid)
        {
            NewsTipWindow.UpdatePaperToTip(messageTid);
        }

        public void ShowNewsPaperTip()
        {
            // The tip opens only while the player may both use items and control the character.
            if (NewsTipWindow != null && PlayerCanUse && PlayerCanControll)
            {
                NewsTipWindow.ShowMessage();
            }
        }

        public void HideNewsPaperTip()
        {
            if (NewsTipWindow != null)
            {
                NewsTipWindow.HideMessage();
            }
        }

        public void ActivateScreenRainbow()
        {
            _instance.ScreenFlashSprite.gameObject.SetActive(true);
        }

        public void ActivateRedFlash()
        {
            // Killing the running tween first lets a new hit restart the flash cleanly. The colour
            // goes to opaque red over 0.2 s, then DeactivateRedFlash fades the alpha to zero over
            // 1 s and hides the sprite.
            HOTween.Kill(_instance.RedFlashSprite);
            _instance.RedFlashSprite.gameObject.SetActive(true);
            HOTween.To(_instance.RedFlashSprite, 0.2f,
                                new TweenParms().Prop("color", new Color(1, 0, 0, 1)).Ease(EaseType.Linear).OnComplete(DeactivateRedFlash));
        }
        public void DeactivateRedFlash()
        {
            HOTween.Kill(_instance.RedFlashSprite);
            HOTween.To(_instance.RedFlashSprite, 1f,
                                new TweenParms().Prop("color", new Color(1, 0, 0, 0)).Ease(EaseType.EaseInOutBounce).OnComplete(() =>
                                {
                                    _instance.RedFlashSprite.gameObject.SetActive(false);
                                }));
        }

        public void PlayLevel1Music()
		{
            // Music is picked by the played level number from the save data. Ambient sound is
            // started on its own channel; both use the same two flags.
            int levelNum = SaveGameController.Instance.GetSaveGameData().PlayedLevelNum;
			GameObject levelMusic = GOManager.GetChildByName (_instance.AudioTriggerContainers, "MainMusic");

			AudioController.Instance.PlayAudio (
				AudioController.Instance.GetMusicAcordingLevel(levelNum), 
				AudioController.ChannelTypeE.Music, true, false);
			
			AudioController.Instance.PlayAudio (
				AudioController.Instance.GetAmbientAcordingLevel(), 
				AudioController.ChannelTypeE.Ambients, true, false);
		}

        public void UpdateUObjectsZIndex()
        {
            for (int i = 0; i < _instance.UObjectsDynamicContainer.transform.childCount; i++)
            {
                Transform obj = _instance.UObjectsDynamicContainer.transform.GetChild(i);
                // Dynamic usable objects get an absolute Z of FixZIndex plus 0.55; their current
                // local Z is not added.
                float zIndex = GOManager.FixZIndex(obj);
                GOManager.SetZ(obj.gameObject, zIndex + 0.55f);
            }
        }

        public void UpdateObjectsZIndex()
        {
            for (int i = 0; i < _instance.DynamicObjectsContainer.transform.childCount; i++)
            {
                Transform obj = _instance.DynamicObjectsContainer.transform.GetChild(i);
                float zIndex = GOManager.FixZIndex(obj);
                // Unlike the usable objects, these objects keep their local Z and add FixZIndex to
                // it.
                GOManager.SetZ(obj.gameObject, obj.localPosition.z + zIndex);
            }
        }

        public void UpdateWallsZIndex()
        {
            for (int i = 0; i < _instance.WallsContainer.transform.childCount; i++)
            {
                Transform wall = _instance.WallsContainer.transform.GetChild(i);
                float zIndex = GOManager.FixZIndex(wall);
                // Walls use the same sum as the dynamic objects, minus a further 0.01.
                GOManager.SetZ(wall.gameObject, wall.localPosition.z + zIndex - 0.01f);
            }
        }

        public void IgnoreCollisionMasks()
        {
            // Layer 9 is made to ignore collisions with itself and with layers 12, 8 and 14.
            Physics.IgnoreLayerCollision(9, 9);
            Physics.IgnoreLayerCollision(9, 12);
            Physics.IgnoreLayerCollision(9, 8);
            Physics.IgnoreLayerCollision(9, 14);
        }

        public void ShowMessage(ShowMessageE message)
        {
            Debug.Log("ShowMessage "+message + " " + _windowManager);
            _currentMessage = message;

            HideNewsPaperTip();

            if (_windowManager != null)
            {
                // Only one message window exists at a time: the previous one is destructed before
                // a new message is built.
                _windowManager.Destruct();
            }

            // Any message blocks the pause trigger, hides the score, the combo clip and the pause
            // window, and clears Paused.
            _instance._cantTriggerPause = false;
            _instance.MainScreenScore.gameObject.SetActive(false);
            _instance.guiComboController.Clip.SetActive(false);
            _instance.PauseWindow.SetActive(false);
            _instance.Paused = false;

            if (message == ShowMessageE.Dead)
            {
                _instance.GameMessageTriggered = true;
                // Losing zeroes the time bonus and removes player control.
                Instance.TimeScore = 0;
                _instance.PlayerCanControll = false;
                _windowManager = GOManager.Instantiate(_instance._deadMessage).GetComponent<WordsGuiManager>();
                _windowManager.PlayString(GetDeadLangText());
                _windowManager.SetContinueMessage(_anyKeyToRestart);

                // The restart, with a fresh seed, is bound to the continue press. The continue
                // text is shown only after the word animation completes.
                _windowManager.OncompleteAndPressButton = () =>
                { 
                    ReloadLevel(true);
                };

                _windowManager.Oncomplete = () =>
                {
                    GOManager.GetChildByName(_windowManager.gameObject, "ContinueText").SetActive(true);
                    _windowManager.RestoreDefaultCameraPosition();
                };

                // The LoseLevelWith1Alive achievement fires when exactly one live killable NPC
                // remains as the level is lost.
                if (NpcController.GetLiveKillableNpcCount() == 1)
                {
                    AchievementController.AchievementController.Instance.ProcessAchievement(
                        SteamStatsAndAchievements.EClientGameState.LoseLevelWith1Alive);
                }
            }
            else if (message == ShowMessageE.Busted)
            {
                _instance.GameMessageTriggered = true;
                // Busted follows the same path as Dead, with the Busted prefab and text.
                Instance.TimeScore = 0;
                _instance.PlayerCanControll = false;

                _windowManager = GOManager.Instantiate(_instance._bustedMessage).GetComponent<WordsGuiManager>();
                _windowManager.PlayString(GetBustedLangText());
                _windowManager.SetContinueMessage(_anyKeyToRestart);


                _windowManager.OncompleteAndPressButton = () =>
                {
                    ReloadLevel(true);
                };

                _windowManager.Oncomplete = () =>
                {
                    GOManager.GetChildByName(_windowManager.gameObject, "ContinueText").SetActive(true);
                    _windowManager.RestoreDefaultCameraPosition();
                };

                if (NpcController.GetLiveKillableNpcCount() == 1)
                {
                    AchievementController.AchievementController.Instance.ProcessAchievement(
                        SteamStatsAndAchievements.EClientGameState.LoseLevelWith1Alive);
                }
            }
            else if (message == ShowMessageE.Score)
            {
                _instance.GameMessageTriggered = true;
                // Only a negative time bonus is clamped to zero here; a positive remainder is
                // kept.
                if (Instance.TimeScore < 0)
                {
                    Instance.TimeScore = 0;
                }
                ScoreGui.ResetCounter();

                // Sets playCutscene and the cutscene to play from the played level number. Levels
                // 0 to 12 all set the flag.
                GetCutSceneFromLevel();

                if (playCutscene)
                {
                    
                    // After level 0, the save jumps straight to level 1 and the cutscene scene
                    // opens with OpenGame, skipping the win screen.
                    if (SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 0)
                    {
                        SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 1;
                        SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = 1;
                        SaveGameController.Instance.Save();
                        QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenGame, "cutscene");
                    }
                    else if (SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 12)
                    {
                        AchievementController.AchievementController.Instance.ProcessAchievement(
                                SteamStatsAndAchievements.EClientGameState.CompleteGame);

                        SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 13;
                        SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = 13;
                        SaveGameController.Instance.Save();
                        AppLoaderMainMenu.enterPoint.Level = SaveGameController.Instance.GetSaveGameData().GetLevel();
                        QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenGame, "cutscene");
                    }
                    else
                    {
                        // Other levels with a cutscene show the win screen first, and its continue
                        // button leads to the board screen through the cutscene scene.
                        App.View.Gui.ShowScreen(App.View.Gui.ScreenType.WinScreen, null, true, false, false);
                        App.View.Gui.WinScrn.OnContinue = () =>
                        {
                            QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenBoardScreen, "cutscene");
                        };
                    }
                }
                else
                {
                    // Without a cutscene, the win screen's continue button goes through the
                    // MainMenu scene instead.
                    App.View.Gui.ShowScreen(App.View.Gui.ScreenType.WinScreen, null, true, false, false);
                    App.View.Gui.WinScrn.OnContinue = () =>
                    {
                        QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenBoardScreen, "MainMenu");
                    };
                }
            }

            if (_windowManager != null && _windowManager.gameObject != null)
            {
                // The message window is placed under the GUI container at local Z 0 with unit
                // scale, the same way the objective panel is placed in Init.
                _windowManager.transform.localScale = Vector3.one;
                GOManager.SetParent(
                    _instance.GuiContainer,
                    _windowManager.gameObject,
                    false);
                GOManager.SetZ(_windowManager.gameObject, 0, true);
            }

        }


        public void ReloadLevel(bool randomizeSeed)
        {
            _instance.PauseWindow.SetActive(false);
            _instance.Paused = false;
            _instance._cantTriggerPause = false;
            _instance.GameMessageTriggered = true;
            // Writes the level captured in Init back into the save data, so the reload replays
            // that level rather than whatever the save data currently points to.
            SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = _instance.currentLevelNum;
            SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = _instance.currentLevelNum;
            if (AppLoaderMainMenu.enterPoint != null) AppLoaderMainMenu.enterPoint.Level = SaveGameController.Instance.GetSaveGameData().GetLevel();
            SaveGameController.Instance.Save();

            ScoreGui.ResetCounter();
            TriggerController.TriggerController.Clear();
            TwitchInteractionController.Instance.Destruct();
            // All teardown runs inside the fade callback, after the logo covers the screen.
            FadeInLogo(() =>
            {
                if (randomizeSeed)
                {
                    // The seed is replaced before the scene loads. Init then sees a non-zero seed
                    // and keeps it, so the next attempt uses the new seed.
                    RandomizeGameSeed();
                }
                _instance.PlayerCanAttack = true;
                _instance.PlayerCanUse = true;
                _instance.PlayerCanControll = true;
                _instance.PoliceArrestNpc = null;
                // This call assumes a player NPC exists; QuitLevel checks for null before the same
                // call.
                NpcController.GetPlayer().GetInventory().Clear();
                NpcController.DestroyAllNpc();
                DamageController.DestroyAllWeaponInst();
                TargetController.DestroyAllTarget();
                UObjectsController.DestroyAllUObject();
                NpcVehicleController.Instance.DestroyAllUObject();
                TargetTweenController.Instance.ResetTargetTweenController();
                screenInventory.Destruct();
                comboController.Destruct();
                NewsTipWindow.Destruct();
                _bodiesToInvestigateList.Clear();
                NewsTipWindow.Reset();
                AudioController.Instance.ResetController();
                AreaManager.Destruct();
                _instance.guiComboController.Destruct();
                Resources.UnloadUnusedAssets();

                // When the GUI pause screen is in use, the reload goes through the MainMenu scene
                // with the OpenGame action; otherwise the game scene is loaded directly.
                if (App.View.Gui.GamePauseScrn != null && App.View.Gui.GamePauseScrn.IsInit())
                {
                    AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenGame;
                    Application.LoadLevel("MainMenu");
                }
                else
                {
                    Application.LoadLevel("test2");
                }
            });
        }

        public void QuitLevel(AppLoaderMainMenu.AppLoaderAction destination = AppLoaderMainMenu.AppLoaderAction.OpenBoardScreen, string sceneName = "MainMenu")
        {
            _instance.PauseWindow.SetActive(false);
            _instance.Paused = false;
            _instance._cantTriggerPause = false;
            _instance.GameMessageTriggered = true;
            ScoreGui.ResetCounter();
            TriggerController.TriggerController.Clear();
            TwitchInteractionController.Instance.Destruct();
            
            // Leaving to the title menu with the played level number at 13 resets progress to
            // level 1 and saves it.
            if (destination.Equals(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu))
            {
                if (SaveGameController.Instance.GetSaveGameData().PlayedLevelNum == 13)
                {
                    SaveGameController.Instance.GetSaveGameData().CurrentLevelNum = 1;
                    SaveGameController.Instance.GetSaveGameData().PlayedLevelNum = 1;
                    SaveGameController.Instance.Save();
                }
            }

            FadeInLogo(() =>
            {
                _instance.PlayerCanAttack = true;
                _instance.PlayerCanUse = true;
                _instance.PlayerCanControll = true;
                _instance.PoliceArrestNpc = null;
                if (NpcController.GetPlayer() != null) NpcController.GetPlayer().GetInventory().Clear();
                NpcController.DestroyAllNpc();
                DamageController.DestroyAllWeaponInst();
                TargetController.DestroyAllTarget();
                UObjectsController.DestroyAllUObject();
                NpcVehicleController.Instance.DestroyAllUObject();
                TargetTweenController.Instance.ResetTargetTweenController();
                NewsTipWindow.Reset();
                AudioController.Instance.ResetController();
                screenInventory.Destruct();
                comboController.Destruct();
                _bodiesToInvestigateList.Clear();
                AreaManager.Destruct();
                _instance.guiComboController.Destruct();
                // The loader action is set just before the scene load, so the loader in the new
                // scene reads the requested destination.
                AppLoaderMainMenu.appLoaderAction = destination;
                Application.LoadLevel(sceneName);
            });
        }

        public void CutsceneFromMenu()
        {
            // Clears the menu input context and resets audio, then opens the cutscene scene with
            // the CutsceneMenu action. No level teardown is done here.
            MenuInputManager.Instance.SetMenuContext(null);
            AudioController.Instance.ResetController();
            AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.CutsceneMenu;
            Application.LoadLevel("cutscene");
        }

        public void PointEveryoneToKiller()
        {
            if (PoliceArrestNpc == null)
            {
                return;
            }
            // Collects NPCs near the arrested NPC, within 200 and with the CanPointToKiller
            // status, and has each one point at the arrested NPC. It does nothing while no NPC is
            // set.
            List<NpcBase> npcs = NpcController.GetNearbyNpcList(PoliceArrestNpc, 200, NpcStatusDataController.StatusE.CanPointToKiller, true, false, 512);
            foreach (NpcBase npc in npcs)
            {
                NpcController.PointFingerToKiller(npc, PoliceArrestNpc);
            }
        }

        public void NullPoliceArrestNpc()
        {
            // Clears the handcuff flag on every NPC before forgetting the arrested NPC.
            NpcController.GetNpcList().ForEach(e =>
            {
                e.StatusData.IsHandcuffs = false;
            });
            Instance.PoliceArrestNpc = null;
        }

        public void Destruct()
        {
        }

        public ScreenInventory GetScreenInventory()
        {
            return screenInventory;
        }

        public ComboController GetComboController()
        {
            return comboController;
        }

        public void SetPoliceArrestNpc(NpcBase npc)
        {
            Instance.PoliceArrestNpc = npc;
        }

        public StatusBarController GetStatusBarConroller()
        {
            return _instance.statusBarController;
        }

        public static NpcStatusData.PlayerTypeE CurrentPlayerType
        {
            get { return currentPlayerType; }
            set { currentPlayerType = value; }
        }

        public ComboTableController ComboTableController
        {
            get { return comboTableController; }
        }

        public void GetCutSceneFromLevel()
        {
            // Played level numbers outside 0 to 12 leave playCutscene false and leave
            // EnterPointCutscene.Cutscene unchanged.
            playCutscene=false;
            Debug.Log("GetCutSceneFromLevel="+ SaveGameController.Instance.GetSaveGameData().PlayedLevelNum);
            switch (SaveGameController.Instance.GetSaveGameData().PlayedLevelNum)
            {
                case 0:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.FirstMurder;
                    playCutscene = true;
                    break;
                case 1:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.BikersRide;
                    playCutscene = true;
                    break;
                case 2:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.BusToVegas;
                    playCutscene = true;
                    break;
                case 3:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.PavementWalk;
                    playCutscene = true;
                    break;
                case 4:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.RoadAccident;
                    playCutscene = true;
                    break;
                case 5:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.SinkingYacht;
                    playCutscene = true;
                    break;
                case 6:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.PartyBus;
                    playCutscene = true;
                    break;
                case 7:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.ForestCrash;
                    playCutscene = true;
                    break;
                case 8:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.AmbulanceTrip;
                    playCutscene = true;
                    break;
                case 9:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.Halloween;
                    playCutscene = true;
                    break;
                case 10:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.Drugged;
                    playCutscene = true;
                    break;
                case 11:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.Campus;
                    playCutscene = true;
                    break;
                case 12:
                    EnterPointCutscene.Cutscene = Cutscene.CutsceneController.CutscenesEn.Underground;
                    playCutscene = true;
                    break;
            }
            Debug.Log("EnterPointCutscene.Cutscene="+EnterPointCutscene.Cutscene+" playCutscene=" + playCutscene);
        }

        public int ScoreKills {
            get { return _score_kills; }
        }
        public int ScoreCombo {
            get { return _score_combo; }
        }
        public int ScoreTraps {
            get { return _score_traps; }
        }
        public int ScoreEscape {
            get { return _score_escape; }
        }
        public int ScoreTimeBonus {
            // Casting to int truncates toward zero, so this can differ from the floored value
            // WinGame stores; for example, -2.5 gives -2 here.
            get { return (int)TimeScore; }
        }

        /*--------------------------------------------------------------------------------------------*/
        // #Helpers
        /*--------------------------------------------------------------------------------------------*/

        private static string GetLanguagePrefix()
        {
            // Only "en" and "ru" are recognised; "ru" maps to the "Ru" suffix and any other
            // language gets no suffix. Init appends the suffix to the Dead and Busted prefab
            // paths.
            if (GameOptionsController.Instance.Language.Equals("en"))
            {
                return string.Empty;
            }
            if (GameOptionsController.Instance.Language.Equals("ru"))
            {
                return "Ru";
            }
            return string.Empty;
        }

        private string GetBustedLangText()
        {
            // The banner word is chosen by the same language suffix used for the prefab.
            if (GetLanguagePrefix().Equals(string.Empty))
            {
                return "BUSTED";
            }
            if (GetLanguagePrefix().Equals("Ru"))
            {
                return "AREST";
            }
            return "BUSTED";
        }

        private string GetDeadLangText()
        {
            if (GetLanguagePrefix().Equals(string.Empty))
            {
                return "DEAD";
            }
            if (GetLanguagePrefix().Equals("Ru"))
            {
                return "YBILI";
            }
            return "BUSTED";
        }

        /// <summary>
        /// Values start at 1; No is the initial state of _currentMessage.
        /// </summary>
        public enum ShowMessageE
        {
            No = 1,
            Score = 2,
            Dead = 3,
            Busted = 4,
        }
    }
}
