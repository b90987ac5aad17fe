/*
 * Runs the in-game pause screen. Showing it freezes game time, makes the pause menu the input
 * context and labels the options panel. Hiding it restores time, clears the input context and
 * unpauses the game controller. The options and controls submenus are swapped in and out by the
 * Show/Hide pairs, which toggle the controls help panel and give input back to the pause menu on
 * return. InitChilds must run before any of these, because it finds the child objects, initialises
 * the menus and starts the input-sign animations. LocalizeTitles is static so other controls
 * panels can reuse it to fill in keyboard and gamepad action labels.
 */
using System.Collections.Generic;
using System.Linq;
using App.View.Screens;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using Assets.Scripts.View.Windows;
using UnityEngine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Vectrosity;
using InControl;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;

namespace App.View.Interface
{
    public class GamePauseScreen : ScreenComponent
    {
        /// <summary>
        /// The four menus are created along with the screen but are linked to scene objects only in
        /// InitChilds.
        /// </summary>
        public GamePauseScreenMenu gamePauseMenu = new GamePauseScreenMenu(); 
        public MenuContext optionsMenu          = new GamePauseOptionsMenu();
        public MenuContext controlsMenu         = new GamePauseControlsMenu();
        public GamePauseQuitPopUp quitPopUp     = new GamePauseQuitPopUp();

        private GameObject optionBg;
        private GameObject controlsHelp;
        private GameObject assetRoot;

        private tk2dSpriteAnimator infoSignSelectAnimation;
        private tk2dSpriteAnimator infoSignBackAnimation;

        private static Dictionary<string, int> art;

        public GamePauseScreen()
            : base(string.Empty, 60)
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("screen", "GamePauseScreen");
        }

        protected override void InitChilds()
        {
            // BgContainer and ControlsHelp are forced active here; the submenu methods later
            // switch ControlsHelp off and back on.
            optionBg = GameObjectManager.GOManager.GetChildByName(_clip, "BgContainer");
            optionBg.SetActive(true);
            
            controlsHelp = GameObjectManager.GOManager.GetChildByName(_clip, "ControlsHelp");
            controlsHelp.SetActive(true);

            LocalizeTitles(controlsHelp);

            gamePauseMenu.Init(59);
            gamePauseMenu.SelectFirstActive();
            gamePauseMenu.SetParentScreen(this);

            optionsMenu.Init(58);
            controlsMenu.Init(58);


            var infoSigns = GameObjectManager.GOManager.GetChildByName(_clip, "InfoSigns");
            var select = GameObjectManager.GOManager.GetChildByName(infoSigns, "InfoSignSelect");

            // Each sign animator plays the clip named after the current advance or back button;
            // PlayCurrentInputSignAnimation repeats this later to refresh them.
            infoSignSelectAnimation = GameObjectManager.GOManager.GetChildByName(select, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());

            var back = GameObjectManager.GOManager.GetChildByName(infoSigns, "InfoSignBack");
            infoSignBackAnimation = GameObjectManager.GOManager.GetChildByName(back, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignBackAnimation.Play(InputButtonSignController.Instance.GetBackButton());
            
            quitPopUp.Init(0);
            
            // AssetRoot is searched for by name across the whole scene, not under this screen;
            // OnHide resets its x position.
            assetRoot = GameObject.Find("AssetRoot");
        }

        /// <summary>
        /// Each action has one keyboard-named child and one gamepad-named child, and both get the
        /// same upper-cased translation; for example, TitleE and TitleX both become the translation
        /// of "Kill" in capitals.
        /// </summary>
        internal static void LocalizeTitles(GameObject parent)
        {
            var keyboardControlContainer =  GameObjectManager.GOManager.GetChildByName(parent, "Keyboard");
            var allChildrenKeyboard = GameObjectManager.GOManager.GetAllChilds(keyboardControlContainer);

            var joystickControlContainer = GameObjectManager.GOManager.GetChildByName(parent, "Gamepad");
            var allChildrenJoystick = GameObjectManager.GOManager.GetAllChilds(joystickControlContainer);

            // Union merges the two child lists and drops any child that appears in both, so each
            // text mesh is written once.
            var allControls = allChildrenKeyboard.Union(allChildrenJoystick);
            
            foreach (var subitem in allControls)
            {
                var tKsprite = subitem.GetComponent<tk2dTextMesh>();
                // Children whose names match no case keep their existing text.
                switch (subitem.gameObject.name)
                {
                    case "TitleF": case "TitleRB":
                        tKsprite.text = Lang.Transl("Use item").ToUpper();
                        break;
                    case "TitleE": case "TitleX":
                        tKsprite.text = Lang.Transl("Kill").ToUpper();
                        break;
                    case "TitleR": case "TitleB":
                        tKsprite.text = Lang.Transl("Pick Body").ToUpper();
                        break;
                    case "TitleCtrl": case "TitleLT":
                        tKsprite.text = Lang.Transl("Listen").ToUpper();
                        break;
                    case "TitleShift": case "TitleRT":
                        tKsprite.text = Lang.Transl("Sprint").ToUpper();
                        break;
                    case "TitleWasd": case "TitleLS":
                        tKsprite.text = Lang.Transl("Move").ToUpper();
                        break;
                    case "TitleSpace": case "TitleY":
                        tKsprite.text = Lang.Transl("Use trap").ToUpper();
                        break;
                    case "TitleQ": case "TitleA":
                        tKsprite.text = Lang.Transl("Dance").ToUpper();
                        break;
                }
            }
        }
           
        protected override void DestructChilds()
        {
        }
        
        public override void OnCompleteShow()
        {
            base.OnCompleteShow();
        }
 
        protected override void OnShow()
        {
            gamePauseMenu.Show();
            MenuInputManager.Instance.SetMenuContext(gamePauseMenu);
            
            // A time scale of 0 stops time-scaled updates while the screen is up; OnHide sets it
            // back to 1.
            Time.timeScale = 0;

            string txt = Lang.Transl("options").ToUpper();

            // The label and its shadow copy get the same text, and Commit makes each tk2d mesh
            // rebuild with it.
            var textMesh = GameObjectManager.GOManager.GetChildByName(optionBg, "Label").GetComponent<tk2dTextMesh>();
            textMesh.text = txt;
            textMesh.Commit();
            
            
            var destroyTxt = GameObjectManager.GOManager.GetChildByName(optionBg, "LabelShadow").GetComponent<tk2dTextMesh>();
            destroyTxt.text = txt;
            destroyTxt.Commit();

        }

        protected override void OnHide()
        {
            GameObjectManager.GOManager.SetX(assetRoot, 0, true);

            gamePauseMenu.Hide();
            // Clearing the context leaves no menu receiving input after the screen closes.
            MenuInputManager.Instance.SetMenuContext(null);
            
            Time.timeScale = 1;
            GameController.Instance.Paused = false;
        }

        /// <summary>
        /// Hides the controls help, shows the options menu with its first active entry selected,
        /// and routes input to it; HideOptions reverses each step and deselects the menu's buttons.
        /// </summary>
        public void ShowOptions()
        {
            controlsHelp.SetActive(false);

            optionsMenu.Show();
            optionsMenu.SelectFirstActive();
            MenuInputManager.Instance.SetMenuContext(optionsMenu);
        }

        public void HideOptions()
        {
            controlsHelp.SetActive(true);
            
            optionsMenu.Hide();
            optionsMenu.DeselectButtons();
            MenuInputManager.Instance.SetMenuContext(gamePauseMenu);
        }

        /// <summary>
        /// Shows the controls menu in place of the help panel; HideControls restores the panel,
        /// deselects the menu's buttons and returns input to the pause menu.
        /// </summary>
        public void ShowControls()
        {
            controlsHelp.SetActive(false);

            controlsMenu.Show();
        }

        public void HideControls()
        {
            controlsHelp.SetActive(true);

            controlsMenu.Hide();
            controlsMenu.DeselectButtons();
            MenuInputManager.Instance.SetMenuContext(gamePauseMenu);
        }

        /// <summary>
        /// Closes through the global Gui.GamePauseScrn reference rather than through this instance,
        /// then clears the controller's pause flag.
        /// </summary>
        public void Continue()
        {
            Gui.GamePauseScrn.Hide();
            GameController.Instance.Paused = false;
        }


        private void Update()
        {
            // Pressing Escape on the keyboard or the menu button on the active InControl device
            // resumes the game.
            if (Input.GetKeyDown("escape") || InputManager.ActiveDevice.MenuWasPressed)
            {
                Continue();
            }
        }

        public void PlayCurrentInputSignAnimation()
        {
            // Both animators are set only in InitChilds, so a call made before then does nothing.
            if (infoSignSelectAnimation == null || infoSignBackAnimation == null)
            {
                return;
            }
            
            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());
            infoSignBackAnimation.Play(InputButtonSignController.Instance.GetBackButton());
        }

    }
}
