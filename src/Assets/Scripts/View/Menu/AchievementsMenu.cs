/*
 * Shows a menu with a single button that hides it and brings back the options menu.
 */
using App.Core.ButtonsManager;
using App.View;
using App.View.Interface;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
    public class AchievementsMenu : MenuContext
    {
        public AchievementsMenu() {}

        public override void PreInit()
        {
            SetBundlPrefab("menu", "AchievementsMenu");
        }

        /// <summary>
        /// Buttons are built on the first show only; every show then refreshes the menu, hands
        /// input to this context and selects the first active button.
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
        /// The single button is kept both in the button list and as the back button.
        /// </summary>
        protected override void CreateButtons()
        {
            GestureButton button = new GestureButton(_menuButtonsGO[0], OnClickBack);
            button.SetLabel(Lang.Transl("Back").ToUpper());
            button.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
            _menuButtons.Add(button);
            _backButton = button;
            buttonsCreated = true;
        }

        private void OnClickBack()
        {
            Gui.TitleScrn.achievementsMenu.Hide();
            Gui.TitleScrn.optionsMenu.Show();
        }
    }
}
