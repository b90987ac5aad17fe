/*
 * Title-screen options menu that builds eight labelled GestureButtons over the prefab's button
 * objects and sends each click to another TitleScrn menu or popup. The base InitChilds collects
 * the Button children and calls CreateButtons, and buttonsCreated keeps OnShow from building a
 * second set. When shown, the menu makes itself the MenuInputManager menu context. Most handlers
 * show the target menu and then hide this one. Twitch config and cutscenes open on top of it
 * instead. Back clears the selection and lets TitleScrn close the options.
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
using App.View.Screens;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// Title screen options. Most entries swap to another menu by showing it and hiding this one.
    /// </summary>
    public class OptionsMenu : MenuContext
    {
        public OptionsMenu()
        {
        }

        /// <summary>
        /// The bundle and prefab named here supply the Menu/Buttons and Menu/InfoSigns children
        /// that InitChilds and CreateButtons look up.
        /// </summary>
        public override void PreInit()
        {
            SetBundlPrefab("menu", "OptionsMenu");
        }

        SubmenuContext language;

        /// <summary>
        /// No SelectFirstActive call here, so showing the menu highlights nothing and
        /// activeButtonIndex keeps whatever value it had before.
        /// </summary>
        protected override void OnShow()
        {
            Debug.Log("OptionsMenu::OnShow");

            if (!buttonsCreated)
            {
                CreateButtons();
            }
            MenuInputManager.Instance.SetMenuContext(this);

            // UpdateMenu turns on every found button object. Its showAll argument does not change
            // that.
            UpdateMenu(false);
        }
        
        /// <summary>
        /// Eight buttons bound to Button0..Button7 in this order. Back is last and is stored as
        /// _backButton.
        /// </summary>
        protected override void CreateButtons()
        {
            // List order here is the navigation order that SelectNextButton and SelectPrevButton
            // walk. Index i of _menuButtonsGO is the i-th Button child that exists, so a gap in
            // the prefab's numbering shifts every later binding. With fewer than eight children,
            // the List indexer throws.
            GestureButton videoAudioButton = new GestureButton(_menuButtonsGO[0], OnClickVideoAudioMenuResolution);
            videoAudioButton.SetLabel(Lang.Transl("video and audio").ToUpper());
            videoAudioButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(videoAudioButton);

            GestureButton controlsButton = new GestureButton(_menuButtonsGO[1], OnClickControls);
            controlsButton.SetLabel(Lang.Transl("Controls").ToUpper());
            controlsButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(controlsButton);

            GestureButton creditButton = new GestureButton(_menuButtonsGO[2], OnClickCredits);
            creditButton.SetLabel(Lang.Transl("Credits").ToUpper());
            creditButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(creditButton);

            GestureButton languageButton = new GestureButton(_menuButtonsGO[3], OnSelectLanguages);
            languageButton.SetLabel(Lang.Transl("Language").ToUpper());
            languageButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(languageButton);

            GestureButton cutsceneButton = new GestureButton(_menuButtonsGO[4], OnClickCutscenes);
            cutsceneButton.SetLabel(Lang.Transl("Cutscenes").ToUpper());
            cutsceneButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(cutsceneButton);

            GestureButton achievementsButton = new GestureButton(_menuButtonsGO[5], OnClickAchievements);
            achievementsButton.SetLabel(Lang.Transl("Achievements").ToUpper());
            achievementsButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(achievementsButton);

            GestureButton twitchButton = new GestureButton(_menuButtonsGO[6], OnClickTwitchConfig);
            twitchButton.SetLabel(Lang.Transl("Twitch config").ToUpper());
            twitchButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(twitchButton);

            GestureButton backButton = new GestureButton(_menuButtonsGO[7], OnClickBack);
            backButton.SetLabel(Lang.Transl("Back").ToUpper());
            backButton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(backButton);
            _backButton = backButton;

            // The confirm and back hint signs play the animation named by
            // InputButtonSignController for the advance and back inputs.
            GameObject menuGO = GOManager.GetChildByName(_clip, "Menu");
            // The hint signs live beside the buttons under Menu, in InfoSigns, each with a
            // UObjSign child that carries the tk2dSpriteAnimator.
            GameObject signsContainer = GOManager.GetChildByName(menuGO, "InfoSigns");
            GameObject confirmationGO = GOManager.GetChildByName(signsContainer, "InfoSignSelect");
            tk2dSpriteAnimator confirmationBg = GOManager.GetChildByName(confirmationGO, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            confirmationBg.Play(InputButtonSignController.Instance.GetAdvanceButton());

            GameObject backGO = GOManager.GetChildByName(signsContainer, "InfoSignBack");
            tk2dSpriteAnimator backBg = GOManager.GetChildByName(backGO, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            backBg.Play(InputButtonSignController.Instance.GetBackButton());
            
            buttonsCreated = true;
        }
        
        /// <summary>
        /// The target is shown before this menu hides. Achievements, Credits, Languages and
        /// Video/audio use the same order.
        /// </summary>
        private void OnClickControls()
        {
            TitleScrn.controlsMenu.Show();
            TitleScrn.optionsMenu.Hide();
        }

        private void OnClickGameOptions()
        {

        }

        private void OnClickVideoOptions()
        {

        }

        private void OnClickAudioOptions()
        {

        }

        private void OnClickAchievements()
        {
            TitleScrn.achievementsMenu.Show();
            TitleScrn.optionsMenu.Hide();
        }

        private void OnClickTwitchConfig()
        {
            // This menu is not hidden, so the popup opens over the options, which stay visible
            // underneath.
            TitleScrn.twitchConfigPopup.Show();
        }

        /// <summary>
        /// Cutscenes opens without hiding this menu, unlike Controls and Credits.
        /// </summary>
        private void OnClickCutscenes()
        {
            TitleScrn.cutsceneMenu.Show();
        }

        private void OnClickCredits()
        {
            TitleScrn.creditsMenu.Show();
            TitleScrn.optionsMenu.Hide();
        }

        private void OnClickBack()
        {
            // Submenu selection is cleared before the title screen closes the options.
            DeselectButtons();
            // DeselectButtons has already cleared this menu's highlight, the submenu highlights
            // and the submenu input context before TitleScrn takes over.
            TitleScrn.HideOptions();
        }

        private void OnSelectLanguages()
        {
            TitleScrn.languagesMenu.Show();
            TitleScrn.optionsMenu.Hide();
        }

        /// <summary>
        /// Clears the highlight on this menu and its submenus, also when the base class calls it.
        /// </summary>
        public override void DeselectButtons()
        {
            // The base call clears this menu's buttons, every submenu and the submenu input
            // context. The loop below then calls DeselectButtons on each submenu a second time.
            base.DeselectButtons();
            _submenuList.ForEach(
                delegate(SubmenuContext e)
                {
                    e.DeselectButtons();
                });
        }

        /// <summary>
        /// This opens the combined video and audio menu, which is bound to Button0 as the first
        /// entry.
        /// </summary>
        private void OnClickVideoAudioMenuResolution()
        {
            TitleScrn.videoAudioOptionsMenu.Show();
            TitleScrn.optionsMenu.Hide();
        }
    }
}
