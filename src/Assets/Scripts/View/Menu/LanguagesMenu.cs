/*
 * Title-screen language list with four language buttons and Back, built over the first five button
 * objects of the LanguagesMenu prefab. Choosing a language hides this menu, shows the
 * change-language popup and stores a deferred saveAction. Nothing is written until SaveAction
 * runs, and ResetSaveAction discards the pending choice. Back hides this menu and shows the title
 * screen's options menu.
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
using Assets.Scripts.Controllers.Audio;
using App.View.Screens;
using Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.View.Menu
{
    public class LanguagesMenu : MenuContext
    {
        public LanguagesMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "LanguagesMenu");
        }

        /// <summary>
        /// Here SelectFirstActive runs before UpdateMenu, so the selection is made before the
        /// button objects are reactivated.
        /// </summary>
        protected override void OnShow()
        {
            Debug.Log("LanguagesMenu::OnShow");

            if (!buttonsCreated)
            {
                CreateButtons();
            }

            MenuInputManager.Instance.SetMenuContext(this);

            SelectFirstActive();
            UpdateMenu(false);
        }

        protected override void CreateButtons()
        {
            // Buttons are added in object order 0 to 4, so each _menuButtons index matches its
            // object index.
            GestureButton englishButton = new GestureButton(_menuButtonsGO[0], delegate 
            {
                SelectLanguage("en");
            });
            englishButton.SetLabel(Lang.Transl("en").ToUpper());
            englishButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(englishButton);

            GestureButton russianButton = new GestureButton(_menuButtonsGO[1], delegate
            {
                SelectLanguage("ru");
            });
            russianButton.SetLabel(Lang.Transl("ru").ToUpper());
            russianButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(russianButton);

            GestureButton germanButton = new GestureButton(_menuButtonsGO[2], delegate
            {
                SelectLanguage("de");
            });
            germanButton.SetLabel(Lang.Transl("de").ToUpper());
            germanButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(germanButton);

            GestureButton romanianButton = new GestureButton(_menuButtonsGO[3], delegate
            {
                SelectLanguage("ro");
            });
            romanianButton.SetLabel(Lang.Transl("ro").ToUpper());
            romanianButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(romanianButton);

            GestureButton backButton = new GestureButton(_menuButtonsGO[4], OnClickBack);
            backButton.SetLabel(Lang.Transl("Back").ToUpper());
            backButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(backButton);
            _backButton = backButton;

            buttonsCreated = true;
        }
        
        private void OnClickBack()
        {
            Hide();
            TitleScrn.optionsMenu.Show();
        }

        /// <summary>
        /// The base call already deselects submenus and clears the submenu context; each submenu is
        /// then deselected a second time.
        /// </summary>
        public override void DeselectButtons()
        {
            base.DeselectButtons();
            _submenuList.ForEach(
                delegate(SubmenuContext e)
                {
                    e.DeselectButtons();
                });
        }
            
        /// <summary>
        /// Pending language change; null when nothing is pending or after ResetSaveAction.
        /// </summary>
        System.Action saveAction;
        private void SelectLanguage(string lang)
        {
            Hide();

            TitleScrn.changeLanguagePopUp.Show();

            // Captures lang; a later SelectLanguage replaces the pending action, so only the most
            // recent choice is saved.
            saveAction = delegate()
            {
                GameOptionsController.Instance.Language = lang;
                GameOptionsController.Instance.UpdateGameOptions();

                // Sets the loader action to open the title menu and clears both input contexts, so
                // no menu keeps receiving input.
                AppLoaderMainMenu.appLoaderAction = AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu;
                MenuInputManager.Instance.SetSubmenuContext(null);
                MenuInputManager.Instance.SetMenuContext(null);
            };
        }

        public void SaveAction()
        {
            // Does nothing if no language was chosen or the choice was reset; the action is not
            // cleared after it runs, so a second call applies it again.
            if (saveAction != null)
            {
                saveAction();
            }
        }

        public void ResetSaveAction()
        {
            saveAction = null;
        }
    }
}
