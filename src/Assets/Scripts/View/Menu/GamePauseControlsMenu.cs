/*
 * Pause-screen controls menu with a single Back button that closes the controls view through
 * GamePauseScrn.HideControls.
 */
using System;
using UnityEngine;
using App.View.Interface;
using App.Core.ButtonsManager;
using static App.View.Gui;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.View.Menu
{
    public class GamePauseControlsMenu : MenuContext
    {
        public GamePauseControlsMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "ControlsMenu");
        }
        
        /// <summary>
        /// Makes sure the button exists, activates all button objects, routes input to this menu,
        /// then highlights the first selectable button, which here can only be Back.
        /// </summary>
        protected override void OnShow()
        {
            if (!buttonsCreated)
            {
                buttonsCreated = true;

                CreateButtons();
            }

            UpdateMenu(false);
            MenuInputManager.Instance.SetMenuContext(this);

            SelectFirstActive();
        }

        /// <summary>
        /// InitChilds creates the buttons through this override; OnShow does it only if that has
        /// not happened.
        /// </summary>
        protected override void CreateButtons()
        {
            // Needs at least one ButtonN object in the prefab; index 0 is the first one found.
            GestureButton backButton = new GestureButton(_menuButtonsGO[0], OnClickBack);
            backButton.SetLabel(Lang.Transl("Back").ToUpper());
            backButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(backButton);
            _backButton = backButton;
            buttonsCreated = true;
        }

        private void OnClickBack()
        {
            GamePauseScrn.HideControls();
        }
    }
}
