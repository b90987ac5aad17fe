/*
 * Drives the video and audio options screen: five rows for resolution, fullscreen, music, sound
 * and voiceover, each a GestureButton paired with a submenu on the same GameObject, plus a Back
 * row. Clicking an option row hands menu input to that row's submenu, and Back swaps this screen
 * for the options menu. The buttons and the input-sign animations are built once, on the first
 * show. Each show then takes input, updates the menu and calls SelectFirstActive.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using App.Core.ButtonsManager;
using App.View;
using static App.View.Gui;
using App.View.Interface;
using System;
using UnityEngine;
using tk2dRuntime.TileMap;

namespace Assets.Scripts.View.Menu
{
    public class VideoAndAudioMenu : MenuContext
    {
        /// <summary>
        /// One field is kept per submenu so that each click handler can pass its own instance to
        /// MenuInputManager; all five are also in _submenuList.
        /// </summary>
        SubmenuContext video;
        SubmenuContext videoFullscreen;
        SubmenuContext music;
        SubmenuContext sound;
        SubmenuContext voiceover;

        public VideoAndAudioMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "VideoAudioOptions");
        }

        #region implemented abstract members of MenuContext

        protected override void OnShow()
        {
            Debug.Log("VideoAndAudioMenu::OnShow");
            if (!buttonsCreated)
            {
                CreateButtons();
            }

            // Runs on every show, so coming back from the options menu moves input here again.
            MenuInputManager.Instance.SetMenuContext(this);
            UpdateMenu();

            SelectFirstActive();

        }

        protected override void CreateButtons()
        {

            // video resolution
            video = new VideoResolutionSubmenu(_menuButtonsGO[0]);
            _submenuList.Add(video);
            // The first callback is null and the handler goes in the third slot, the same pattern
            // as every option row here; only Back passes its handler second.
            GestureButton gbutton = new GestureButton(_menuButtonsGO[0], null, OnClickResolution);
            gbutton.SetLabel(Lang.Transl("RESOLUTION").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //Fullscreen
            videoFullscreen = new VideoFullscreenSubmenu(_menuButtonsGO[1]);
            _submenuList.Add(videoFullscreen);
            gbutton = new GestureButton(_menuButtonsGO[1], null, OnClickFullscreen);
            gbutton.SetLabel(Lang.Transl("FULLSCREEN").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //MusicVolume
            music = new MusicSubmenu(_menuButtonsGO[2]);
            _submenuList.Add(music);
            gbutton = new GestureButton(_menuButtonsGO[2], null, OnClickMusicOption);
            gbutton.SetLabel(Lang.Transl("Music").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //SoundVolume
            sound = new SoundSubmenu(_menuButtonsGO[3]);
            _submenuList.Add(sound);
            gbutton = new GestureButton(_menuButtonsGO[3], null, OnClickSoundOption);
            gbutton.SetLabel(Lang.Transl("Audio Options").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //VoiceoverVolume
            voiceover = new VoiceoverSubmenu(_menuButtonsGO[4]);
            _submenuList.Add(voiceover);
            gbutton = new GestureButton(_menuButtonsGO[4], null, OnClickVoiceover);
            gbutton.SetLabel(Lang.Transl("Voiceover").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //back
            gbutton = new GestureButton(_menuButtonsGO[5], OnClickBack);
            gbutton.SetLabel(Lang.Transl("Back").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);
            _backButton = gbutton;

            // Walks from the prefab root through Menu and InfoSigns to reach the two on-screen
            // input hints.
            GameObject menu = GOManager.GetChildByName(_clip, "Menu");
            GameObject infoSigns = GOManager.GetChildByName(menu, "InfoSigns");
            GameObject actionContainer = GOManager.GetChildByName(infoSigns, "InfoSignSelect");
            tk2dSpriteAnimator actionSignAnim = GOManager.GetChildByName(actionContainer,"UObjSign").GetComponent<tk2dSpriteAnimator>();
            // The select hint plays the advance input's sign and the back hint plays the back
            // input's sign.
            actionSignAnim.Play(InputButtonSignController.Instance.GetAdvanceButton());

            GameObject backContainer = GOManager.GetChildByName(infoSigns, "InfoSignBack");
            tk2dSpriteAnimator backSignAnim = GOManager.GetChildByName(backContainer,"UObjSign").GetComponent<tk2dSpriteAnimator>();
            backSignAnim.Play(InputButtonSignController.Instance.GetBackButton());



            // Unlike the other menus, this one makes no UpdateMenu call here; OnShow calls it
            // right after creation.
            buttonsCreated = true;
        }

        #endregion

        private void OnClickControls()
        {
            Gui.TitleScrn.controlsMenu.Show();
            Gui.TitleScrn.optionsMenu.Hide();
        }

        private void OnClickGameOptions()
        {}

        private void OnClickVideoOptions()
        {}

        private void OnClickAudioOptions()
        {}

        private void OnClickTwitchConfig()
        {
            Gui.TitleScrn.twitchConfigPopup.Show();
        }

        private void OnClickCredits()
        {
            Gui.TitleScrn.creditsMenu.Show();
            Gui.TitleScrn.optionsMenu.Hide();
        }

        private void OnClickBack()
        {
            // Hides this screen and then shows the options menu in its place.
            Gui.TitleScrn.videoAudioOptionsMenu.Hide();
            Gui.TitleScrn.optionsMenu.Show();
        }


        #region Submenus

        public override void DeselectButtons()
        {
            base.DeselectButtons();
            // Extends the base deselection to every submenu in _submenuList.
            _submenuList.ForEach(e => e.DeselectButtons());
        }


        private void OnClickResolution()
        {
            // Routes input to the resolution submenu and then selects its buttons; each handler
            // below follows the same order for its own submenu.
            MenuInputManager.Instance.SetSubmenuContext(video);
            video.SelectButtons();
        }

        private void OnClickFullscreen()
        {
            MenuInputManager.Instance.SetSubmenuContext(videoFullscreen);
            videoFullscreen.SelectButtons();
        }
         
        private void OnClickMusicOption()
        {
            MenuInputManager.Instance.SetSubmenuContext(music);
            music.SelectButtons();
        }

        private void OnClickSoundOption()
        {
            MenuInputManager.Instance.SetSubmenuContext(sound);
            sound.SelectButtons();
        }

        private void OnClickVoiceover()
        {
            MenuInputManager.Instance.SetSubmenuContext(voiceover);
            voiceover.SelectButtons();
        }

        #endregion

    }
}
