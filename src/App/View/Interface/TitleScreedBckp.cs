/*
 * Builds a title menu from the TitleScreen prefab in the gui bundle and lays its Button0 to
 * Button6 objects out in one centred row. InitChilds collects the buttons under MainMenu/Buttons
 * and measures their spacing. OnShow wraps the first four in GestureButton objects with
 * translated, upper-cased labels and click handlers, then calls UpdateMenu to place them. OnHide
 * destructs those four, and DestructChilds runs UpdateMenu once more before dropping the list, so
 * InitChilds must precede OnShow and OnShow must precede OnHide.
 */
using UnityEngine;
using Assets.Scripts.Core.Localization;
using App.Core.ButtonsManager;
using HOTween = Holoville.HOTween.HOTween;
using Holoville.HOTween;
using System.Collections.Generic;
using Assets.Scripts.View.Windows;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager.GOManager;
using Assets.Scripts.View.Menu;
using App.View.Screens;
using System;
using Assets.Scripts.Controllers.InputButton;

namespace App.View.Interface
{
    public class TitleScreedBckp : ScreenComponent
    {

        /// <summary>
        /// Horizontal spacing between neighbouring buttons, rounded up to a whole unit; UpdateMenu
        /// puts slot n at n times this value.
        /// </summary>
        private int _menuButtonWidth;
        /// <summary>
        /// Number of ButtonN children looked up and laid out; UpdateMenu indexes this many entries
        /// of _menuButtons.
        /// </summary>
        private int _menuButtonsCount = 7;
        private List<GameObject> _menuButtons = new List<GameObject>();
        private GameObject _buttonsContainer;


        private GestureButton _menuButton0;
        private GestureButton _menuButton1;
        private GestureButton _menuButton2;
        private GestureButton _menuButton3;

        public TitleScreedBckp() : base(string.Empty, 0)
        {
            
            
        }
        

        public override void PreInit() 
        {                  

            Debug.Log("MainInterface::PreInit");
            SetBundlPrefab("gui", "TitleScreen"); 

        }       

#region hide and show overrides

        protected override void InitChilds()
        {
            Debug.Log("MainInterface::InitChilds");
            // A fresh list is needed because DestructChilds sets _menuButtons to null.
            _menuButtons = new List<GameObject>();


            GameObject _conteiner  = GameObjectManager.GetChildByName( _clip, "MainMenu");
            _buttonsContainer = GameObjectManager.GetChildByName(_conteiner, "Buttons");
            
            for (int i = 0; i < _menuButtonsCount; i++)
            {
                // An entry is added for every index whatever the lookup returns, so the list
                // always ends with _menuButtonsCount entries in button order.
                _menuButtons.Add(GameObjectManager.GetChildByName(_buttonsContainer, "Button" + i));

            }
            
            // Spacing comes from the x distance between Button0 and Button1 as placed in the
            // prefab; for example a distance of 2.3 gives a width of 3.
            if (_menuButtons.Count > 1) _menuButtonWidth = Mathf.CeilToInt(GameObjectManager.Distance(_menuButtons[0], _menuButtons[1]).x);

        }


        protected override void DestructChilds()
        {
            Debug.Log("MainInterface::DestructChilds");
            // UpdateMenu reads _menuButtons, so it has to run before the list is cleared and
            // nulled below.
            UpdateMenu(true);
            _menuButtons.Clear();
            _menuButtons = null;
            _buttonsContainer = null;

        }


        public override void OnCompleteShow()
        {
            Debug.Log("MainInterface::OnCompleteShow");
            base.OnCompleteShow();
           


        }

        protected override void OnShow()
        {
            Debug.Log("MainInterface::OnShow");
            UpdateButtonsCount();

            // GestureButton objects are created on every show and destructed in OnHide; only the
            // first four slots get a label and a click handler.
            _menuButton0 = new GestureButton(_menuButtons[0], OnClickContinue);
            _menuButton0.SetLabel(Lang.Transl("Continue").ToUpper());
            _menuButton0.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);

            _menuButton1 = new GestureButton(_menuButtons[1], OnClickStart);
            _menuButton1.SetLabel(Lang.Transl("New game").ToUpper());
            _menuButton1.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);

            _menuButton2 = new GestureButton(_menuButtons[2], OnClickOptions);
            _menuButton2.SetLabel(Lang.Transl("Options").ToUpper());
            _menuButton2.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);

            _menuButton3 = new GestureButton(_menuButtons[3], OnClickQuit);
            _menuButton3.SetLabel(Lang.Transl("Quit").ToUpper());
            _menuButton3.SetLabelColors(Gui.GuiTextGreen, Gui.GuiTextBlue);
          

            UpdateMenu(false);
          

        }

      

#endregion

#region updaters

        /// <summary>
        /// Places the buttons left to right, giving each visible one the next slot, then shifts the
        /// container so the row is centred. With a width of 3 and all seven flags true, buttons sit
        /// at x = 0, 3, ... 18 and the container moves to -ceil(7 * 3 / 2) = -11.
        /// </summary>
        private void UpdateMenu(bool showAll)
        {
            Debug.Log("MainInterface::UpdateMenu");

            List<bool> showMenuButtons = new List<bool>();
            // One flag per button; every flag is true here, so every button is activated and
            // counted.
            for (var i = 0; i < _menuButtonsCount; i++)showMenuButtons.Add(true);    

           
            
            var show = 0;
            for (var i = 0; i < _menuButtonsCount; i++)
            {
                GameObjectManager.SetActive(_menuButtons[i], showMenuButtons[i]);
                GameObjectManager.SetX(_menuButtons[i], show * _menuButtonWidth, true);

                // A hidden button does not advance the slot, so it shares the x of the next
                // visible one and leaves no gap.
                show += showMenuButtons[i] ? 1 : 0;
            }

            // Moves the container left by half the visible row width, rounded up.
            GameObjectManager.SetX(_buttonsContainer, -Mathf.CeilToInt(show * _menuButtonWidth / 2f), true);
        }

        private void UpdateButtonsCount()
        {

        }

        private void UpdateRightPanel()
        {

        }

       
#endregion

#region hide and show

       

        protected override void OnHide()
        {
            Debug.Log("MainInterface::OnHide");
            // These calls assume OnShow has created all four buttons; nulling the fields means the
            // next show builds new ones.
            _menuButton0.Destruct(); _menuButton0 = null;
            _menuButton1.Destruct(); _menuButton1 = null;
            _menuButton2.Destruct(); _menuButton2 = null;
            _menuButton3.Destruct(); _menuButton3 = null;

          
        }

#endregion

        private void OnClickOptions()
        {
            Debug.Log("clic 3");
        }

        private void OnClickSettings()
        {


        }


        private void OnClickArmor()
        {

        }



        private void OnClickQuit()
        {
         
        }

        private void OnClickFriends()
        {

        }

        private void OnClickLetters(object obj = null)
        {

        }

        private void OnClickStart()
        {
            // Hide comes from the base class; choosing a new game here just closes this screen.
            Hide();


        }

        private void OnClickNextMission()
        {

        }

        private void ClickBossInvite(object obj = null)
        {
            

        }

        private void OnClickContinue()
        {
            Debug.Log("clic 2");
        }

        private void ClickBossCombat()
        {

        }

        private void OnClickQuests()
        {

        }

        private void OnClickTable1()
        {
           
                

        }

        private void OnClickTable2()
        {


        }

        private void OnClickTable3()
        {


        }

        private void OnClickTable4()
        {

        }

       

        private void LaunchDynamicEmmiter()
        {
          
        }

    }
}
