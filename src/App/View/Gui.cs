/*
 * Static hub for the GUI screens. InitMainScreens creates and initializes the shadow overlay and
 * each screen object, and GetScreen maps a ScreenType to one of them. ShowScreen and BackScreen
 * switch between screens and keep a stack of previous screen types in _prevScrens. Shadowed
 * transitions run inside Shadow.ShowAndHide: its first callback does the switch, and its
 * completion calls OnCompleteShow on the new current screen. _screenType holds the current screen,
 * and Init separately instantiates the screen container prefab. InitMainScreens must run before
 * any shadowed transition or CompleteLoad, since those dereference Shadow.
 */
using System;
using Assets.Scripts.Core;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.View.Menu;
using Assets.Scripts.View.Screens;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

#pragma warning disable 1591

namespace App.View
{
    public static class Gui
    {
        /// <summary>
        /// SplashScreen is set to 10, apart from the 0 to 6 sequence; GetScreen maps every value
        /// except None to a screen field.
        /// </summary>
        public enum ScreenType
        {
            None,
            TitleScreen,

            GameScreen,
            GamePauseScreen,
            BoardSceeen,
            BlackScreen,
            WinScreen,

            ///СЛУЖЕБНЫЕ ЭКРАНЫ
            SplashScreen = 10,
        } ;

        #region variables

        /// <summary>
        /// Shared text colours; these are public mutable static fields, so an assignment anywhere
        /// changes the value for every later reader.
        /// </summary>
        public static Color32 GuiTextRed = new Color32(205, 0, 2, 255);// #cd0002;
        public static Color32 GuiTextUltramarine = new Color32(50, 4, 120, 255);// #320478;
        public static Color32 GuiTextGreen = new Color32(21, 133, 9, 255);// #158509;
        public static Color32 GuiTextBlue = new Color32(6, 58, 123, 255);// #063a7b;
        public static Color32 GuiTextDarkBlue = new Color32(56, 55, 163, 255);// #3837a3;
        public static Color32 GuiTextNA = new Color32(62, 57, 76, 255);// #3e394c;
        public static Color32 GuiTextNABG = new Color32(14, 22, 32, 255);// #0e1620;

        public static Color32 GuiPupUpBlueShadow = new Color32(1, 109, 172, 255);// #016dac;
        public static Color32 GuiPupUpRedShadow = new Color32(193, 0, 2, 255);// #c10002;
        public static Color32 GuiPupUpYellowShadow = new Color32(158, 126, 18, 255);// #9e7e12;
        /// <summary>
        /// Unlike the other popup shadow colours this one has alpha 125, so it is semi-transparent.
        /// </summary>
        public static Color32 GuiPupUpUltramarineShadow = new Color32(96, 0, 255, 125);// #6000ff;

        public static Color32 GuiGamePauseTitleShadow = new Color32(22, 28, 25, 255);//#161c19;
        public static Color32 GuiGamePauseMenuActiveShadow = new Color32(18, 9, 0, 179);//#120900;
        public static Color32 GuiGamePauseMenu = new Color32(204, 196, 107, 255);
        public static Color32 GuiGamePauseMenuShadow = new Color32(255, 0, 0, 115);

        // Игровые экраны

        #region Gui Screens

        /// <summary>
        ///     Блокиратор ввода
        /// </summary>
        public static Interface.GestureBlock GestureBlock;

        /// <summary>
        ///     Экран - затемнениe
        /// </summary>
        public static Interface.GameShadow Shadow;

        /// <summary>
        ///     Заставка
        /// </summary>
        public static Interface.TitleScreen TitleScrn;

        /// <summary>
        ///     Игровой экран
        /// </summary>
        public static GameScreen GameScrn;

        /// <summary>
        ///     Иагровой экран - пауза
        /// </summary>
        public static Interface.GamePauseScreen GamePauseScrn;

        public static SplashScreen SplashScrn;

        /// <summary>
        /// ЭКРАН С ИГРОВЫМ КВЕСТОВЫМ ПОЛЕМ
        /// </summary>
        public static Interface.BoardSceeen BoardScrn;
        /// <summary>
        /// ЧЕРНЫЙ ЭКРАН
        /// </summary>
        public static Interface.BlackScreen BlackScrn;
        public static Interface.WinScreen WinScrn;

        public static CutscenesMenu CutsceneMenu;

        #endregion

        #endregion

        #region FIELDS   

        private static Action _callback;

        /// <summary>
        /// Starts at TitleScreen, so the first ShowScreen treats TitleScrn as the outgoing screen
        /// and hides it.
        /// </summary>
        private static ScreenType _screenType = ScreenType.TitleScreen;

        private static GameObject _guiContainer;

        private static GameObject _screenContainer;
        private static GameObject _windowsContainer;
        private static GameObject _messagesContainer;
        private static GameObject _messagesContentContainer;

        private static TaskExecutor _loader = new TaskExecutor();

        /// <summary>
        /// History stack: each forward switch without closeCurrent appends the outgoing type, and
        /// BackScreenAction removes from the end; _prevData gets the matching data in the same
        /// step.
        /// </summary>
        private static System.Collections.Generic.List<ScreenType> _prevScrens = new System.Collections.Generic.List<ScreenType>();
        private static System.Collections.Generic.List<object> _prevData = new System.Collections.Generic.List<object>();

        #endregion

        #region INITION

        /// <summary>
        /// zIndex is not used. The container is instantiated only when the prefab load returns
        /// non-null; otherwise _screenContainer keeps its previous value.
        /// </summary>
        public static void Init(int zIndex = 0)
        {
            var inst = GameObjectManager.GOManager.Load(@"Gui/GuiContainer/ScreenContainer");
            if (inst != null)
            {
                _screenContainer = GameObjectManager.GOManager.Instantiate(inst);
            }
        }

        /// <summary>
        /// Of the container fields returned by these accessors, only _screenContainer is assigned
        /// in this class, by Init.
        /// </summary>
        public static GameObject WindowsContainer()
        {
            return _windowsContainer;
        }

        public static GameObject MessagesContainer()
        {
            return _messagesContainer;
        }

        public static GameObject MessagesContentContainer()
        {
            return _messagesContentContainer;
        }

        public static GameObject ScreenContainer()
        {
            return _screenContainer;
        }

        #endregion

        #region Content load on the start (1 - sec)

        public static void CompleteLoad()
        {
            // Runs a shadow fade with the loading flag set and no finish predicate; both callbacks
            // are empty.
            Shadow.ShowAndHide(CompleteLoadFunction, CompleteLoadFunction2, true, null);
        }

        private static void CompleteLoadFunction()
        {
        }

        private static void CompleteLoadFunction2()
        {
        }
        
        #endregion

        #region Screens show / hide functions

        /// <summary>
        /// With shadow, the switch is deferred into the fade: the next screen's
        /// NeedLoadContent(data) decides whether loading is shown, and its IsCompleteLoadContent is
        /// passed as the finish predicate. The completion lambda reads _screenType only when it
        /// runs, so by then it resolves to the new screen. Without shadow the switch happens at
        /// once and OnCompleteShow is not called here.
        /// </summary>
        public static void ShowScreen(ScreenType nextType, object data = null, bool shadow = true, bool closeCurrent = false, bool onlyHideCurrent = false)
        {
            if (shadow)
            {
                App.View.Screens.ScreenComponent nextScreen = GetScreen(nextType);
                Func<bool> nextScreenLoadFinished = null;
                bool showLoad = false;
                if (nextScreen != null)
                {
                    nextScreenLoadFinished = nextScreen.IsCompleteLoadContent;
                    showLoad = nextScreen.NeedLoadContent(data);
                }
                Shadow.ShowAndHide(()=>ShowScreenAction(nextType, data, closeCurrent, onlyHideCurrent), ()=> { Screens.ScreenComponent currentScreen = GetScreen(_screenType); if (currentScreen != null) currentScreen.OnCompleteShow(); }, showLoad, nextScreenLoadFinished);
            }
            else
            {
                ShowScreenAction(nextType, data, closeCurrent, onlyHideCurrent);
            }
        }

        private static void ShowScreenAction(ScreenType nextType, object data, bool closeCurrent = false, bool onlyHideCurrent = false)
        {
            App.View.Screens.ScreenComponent currentScreen = GetScreen(_screenType);
            App.View.Screens.ScreenComponent nextScreen = GetScreen(nextType);

            if (nextScreen != null)
            {
                // closeCurrent keeps the outgoing screen out of the history, so a later BackScreen
                // skips it. Example: Title to Game, then Game to Pause with closeCurrent, leaves
                // the history as [TitleScreen].
                if (!closeCurrent)
                {
                    _prevData.Add(data);
                    _prevScrens.Add(_screenType);
                }
                // OnlyHide is stored on the outgoing screen so that BackScreenAction later
                // restores it with ShowWithOutExit instead of Show.
                currentScreen.OnlyHide = onlyHideCurrent;
                if (onlyHideCurrent) currentScreen.HideWithOutExit();
                else currentScreen.Hide();

                // _screenType is updated before Show, so IsCurrentScreen(nextScreen) already
                // returns true inside Show.
                _screenType = nextType;
                nextScreen.Show(data);
            }
        }

        public static void BackScreen(bool shadow = true)
        {
            // With an empty history the call does nothing, not even the fade.
            if (_prevScrens.Count == 0) return;
            if (shadow)
            {
                bool showLoad = false;
                Screens.ScreenComponent nextScreen = null;
                if (_prevScrens.Count > 0)
                {
                    ScreenType nextScreenType = _prevScrens[_prevScrens.Count - 1];
                    nextScreen = GetScreen(nextScreenType);
                    if (nextScreen != null)
                        showLoad = nextScreen.NeedLoadContent();
                }
                // No completion callback is passed; BackScreenAction registers
                // prevScreen.OnCompleteShow on the shadow itself.
                Shadow.ShowAndHide(BackScreenAction, null, showLoad);
            }
            else
            {
                BackScreenAction();
            }
        }

        private static void BackScreenAction()
        {
            if (_prevScrens.Count == 0) return;
            ScreenType prevScreenType = _prevScrens[_prevScrens.Count - 1];
            // If the top entry equals the current screen, or maps to no screen, nothing is popped
            // and the history is unchanged.
            if (_screenType != prevScreenType)
            {
                App.View.Screens.ScreenComponent currentScreen = GetScreen(_screenType);
                App.View.Screens.ScreenComponent prevScreen = GetScreen(prevScreenType);
                if (prevScreen != null)
                {
                    // Example: history [TitleScreen, GameScreen], GameScrn hidden via
                    // onlyHideCurrent, Pause current. GameScreen is popped, Pause is hidden,
                    // GameScrn.ShowWithOutExit runs, and its OnlyHide is reset.
                    _prevScrens.RemoveAt(_prevScrens.Count - 1);

                    _screenType = prevScreenType;
                    currentScreen.Hide();
                    if (prevScreen.OnlyHide)
                        prevScreen.ShowWithOutExit();
                    else
                        prevScreen.Show();

                    prevScreen.OnlyHide = false;
                    // This is registered on Shadow even on the non-shadow path of BackScreen.
                    Shadow.AddOnComplete(prevScreen.OnCompleteShow);
                }
            }
        }

        public static void CloseCurrentScreen()
        {
            Screens.ScreenComponent currentScreen = GetScreen(_screenType);
            // Only hides the screen; _screenType and the history stay as they are, so the hidden
            // screen still counts as current.
            if (currentScreen != null) currentScreen.Hide();
        }

        public static bool IsCurrentScreen(App.View.Screens.ScreenComponent screenComp)
        {
            App.View.Screens.ScreenComponent currentScreen = GetScreen(_screenType);
            // Reference comparison; when _screenType is None this is true only for a null
            // argument.
            return (currentScreen == screenComp);
        }

        private static App.View.Screens.ScreenComponent GetScreen(ScreenType type)
        {
            if (type == ScreenType.TitleScreen) return TitleScrn;
            if (type == ScreenType.GameScreen) return GameScrn;
            if (type == ScreenType.GamePauseScreen) return GamePauseScrn;
            if (type == ScreenType.SplashScreen) return SplashScrn;
            if (type == ScreenType.BoardSceeen) return BoardScrn;
            if (type == ScreenType.BlackScreen) return BlackScrn;
            if (type == ScreenType.WinScreen) return WinScrn;
            // None, and any value not listed above, returns null; ShowScreenAction then does
            // nothing.
            return null;
        }

        #endregion

        #region LOAD IN GAME CONTENT

        /// <summary>
        /// Инициализация основных экранов
        /// </summary>
        public static void InitMainScreens()
        {            
            // Gestures are initialized and Shadow is created before the screens. Each screen is
            // constructed and then its Init is called, replacing any earlier instance.
            App.Core.InputManager.Gestures.Init();
            GestureBlock = new Interface.GestureBlock();
            Shadow = new Interface.GameShadow(); Shadow.Init();
            TitleScrn = new Interface.TitleScreen(); TitleScrn.Init();
            GameScrn = new GameScreen(); GameScrn.Init();
            GamePauseScrn = new Interface.GamePauseScreen(); GamePauseScrn.Init();
            SplashScrn = new SplashScreen(); SplashScrn.Init();
            BoardScrn = new Interface.BoardSceeen(); BoardScrn.Init();
            BlackScrn = new Interface.BlackScreen(); BlackScrn.Init();
            WinScrn = new Interface.WinScreen(); WinScrn.Init();
        }

        #endregion

        public static int counter = 0;
        public static void HideAll()
        {          
        }

        public static void UpdateCurrentInputSignAnimation()
        {
            // Only these four screens are updated, each skipped while still null; GameScrn,
            // SplashScrn and BlackScrn are not touched.
            if (TitleScrn != null) TitleScrn.PlayCurrentInputSignAnimation();
            if (BoardScrn != null) BoardScrn.PlayCurrentInputSignAnimation();
            if (GamePauseScrn != null) GamePauseScrn.PlayCurrentInputSignAnimation();
            if (WinScrn != null) WinScrn.PlayCurrentInputSignAnimation();
        }
    }
}
