/*
 * Splash-screen menu with one skip button, which is stored as the forward button and made
 * invisible at creation; clicking it calls SplashScrn.SkipSplashScreen.
 */
using System;
using UnityEngine;
using App.View.Interface;
using App.Core.ButtonsManager;
using static App.View.Gui;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.View.Menu
{
    public class SplashScreenMenu : MenuContext
    {
        public SplashScreenMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "SplashScreenMenu");
        }

        protected override void OnShow()
        {
            // The flag is set before CreateButtons runs, and CreateButtons sets it again, so
            // either place guards against a second build.
            if (!buttonsCreated)
            {
                buttonsCreated = true;
                CreateButtons();
            }

            UpdateMenu(false);
            MenuInputManager.Instance.SetMenuContext(this);
            SelectFirstActive();
        }

        protected override void CreateButtons()
        {
            GestureButton skipButton = new GestureButton(_menuButtonsGO[0], OnClickBack);
            skipButton.SetLabel(Lang.Transl("").ToUpper());
            skipButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(skipButton);
            // Hidden at creation, but GetForwardButton still returns it.
            skipButton.SetVisible(false);
            _forvardButton = skipButton;
            buttonsCreated = true;
        }

        private void OnClickBack()
        {
            SplashScrn.SkipSplashScreen();
        }
    }
}
