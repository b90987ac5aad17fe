/*
 * Confirmation for starting a new game over existing save data, with Cancel and Continue buttons
 * that hide this menu and then forward to the title screen's rewriteSaveGamePopUp. Cancel is
 * stored as the back button and Continue as the forward button, each given an input sign
 * animation. Showing the menu routes input to it and hiding it clears the menu context; unlike the
 * other menus, OnShow selects no button.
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

namespace Assets.Scripts.View.Menu
{
    public class StartNewGameMenu : MenuContext
    {
        public StartNewGameMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "StartNewGameMenu");
        }
        
        protected override void CreateButtons()
        {
            GestureButton cancelButton = new GestureButton(_menuButtonsGO[0], OnClickButton0);
            cancelButton.SetLabel(Lang.Transl("Cancel").ToUpper());
            cancelButton.SetLabelColors(Color.white, GuiPupUpUltramarineShadow);
            cancelButton.SetActiveLabelColors(Color.white, GuiPupUpUltramarineShadow);
            cancelButton.SetAnimation(InputButtonSignController.Instance.GetBackButton());
            _backButton = cancelButton;
            _menuButtons.Add(cancelButton);

            GestureButton startNewGameButton = new GestureButton(_menuButtonsGO[1], OnClickButton1);
            startNewGameButton.SetLabel(Lang.Transl("Continue").ToUpper());
            startNewGameButton.SetLabelColors(Color.white, GuiPupUpUltramarineShadow);
            startNewGameButton.SetActiveLabelColors(Color.white, GuiPupUpUltramarineShadow);
            startNewGameButton.SetAnimation(InputButtonSignController.Instance.GetAdvanceButton());
            _menuButtons.Add(startNewGameButton);
            _forvardButton = startNewGameButton;

            buttonsCreated = true;

            // CreateButtons reactivates the button objects itself, since OnShow here does not call
            // UpdateMenu.
            UpdateMenu(false);
        }

        protected override void OnShow()
        {
            if (!buttonsCreated)
            {
                CreateButtons();
            }
            MenuInputManager.Instance.SetMenuContext(this);
        }

        protected override void OnHide()
        {
            MenuInputManager.Instance.SetMenuContext(null);
        }

        private void OnClickButton0()
        {
            // Hide runs first, so the menu context is cleared before the popup handles the cancel.
            Hide();

            TitleScrn.rewriteSaveGamePopUp.OnClickCancel();
        }

        private void OnClickButton1()
        {
            // As with Cancel, the menu hides before the popup overwrites the save data and starts
            // a new game.
            Hide();

            TitleScrn.rewriteSaveGamePopUp.OnClickRewriteSaveGameDataAndStartNewGame();
        }
    }
}
