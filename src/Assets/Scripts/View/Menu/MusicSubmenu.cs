/*
 * Offers the music volume as a submenu that steps through eleven text values, 0 to 100 in tens.
 * Setup fills the value list, selects the entry that matches the stored volume, shows it as the
 * label and binds decrease and increase buttons to the inherited PreviousValue and NextValue.
 * ApplyChanges writes the chosen value back to the game options, and Back returns to the options
 * menu of whichever screen is showing.
 */
using UnityEngine;
using App.Core.ButtonsManager;
using Assets.Scripts.View.Menu;
using App.View;
using static App.View.Gui;
using System;
using App.Core;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.View.Menu
{
    public class MusicSubmenu : SubmenuContext
    {
        public MusicSubmenu(GameObject clip)
        {
            Init(clip);
        }

        public void Init(GameObject clip)
        {
            InitChilds(clip);

            // The list must be filled before ReadCurrentValueFromGameOptions runs, because the
            // lookup only searches these strings.
            availableValueList.Add("0");
            availableValueList.Add("10");
            availableValueList.Add("20");
            availableValueList.Add("30");
            availableValueList.Add("40");
            availableValueList.Add("50");
            availableValueList.Add("60");
            availableValueList.Add("70");
            availableValueList.Add("80");
            availableValueList.Add("90");
            availableValueList.Add("100");

            ReadCurrentValueFromGameOptions();
            SetNewLabel(currentValue.ToUpper());

            // The first button object decreases the value and the second increases it, so the
            // order of _menuButtonsGO matters.
            GestureButton decrementButton = new GestureButton(_menuButtonsGO[0], ()=>{PreviousValue();});
            decrementButton.SetLabel(Lang.Transl(GameTextKeys.MAIN_MENU_OPTION_MENU_BTN_DECREASE_VALUE).ToUpper());
            _menuButtons.Add(decrementButton);

            GestureButton incrementButton = new GestureButton(_menuButtonsGO[1], ()=>{NextValue();});
            incrementButton.SetLabel(Lang.Transl(GameTextKeys.MAIN_MENU_OPTION_MENU_BTN_INCREASE_VALUE).ToUpper());
            _menuButtons.Add(incrementButton);
        }

        protected override void ApplyChanges()
        {
            // The volume is set first so that UpdateGameOptions works with the new value.
            GameOptionsController.Instance.SetMusicVolume(currentValue);
            GameOptionsController.Instance.UpdateGameOptions();
        }

        public void ReadCurrentValueFromGameOptions()
        {
            int index = 0;
            int musicvolume = (int)GameOptionsController.Instance.GetMusicVolume();
            foreach(string val in availableValueList)
            {
                // A volume that is not a multiple of 10, such as 45, matches no entry, so
                // currentIndex and currentValue keep their earlier values.
                if (val.Equals(musicvolume.ToString()))
                {
                    currentIndex = index;
                    currentValue = availableValueList[currentIndex];
                    return;
                }
                index++;
            }
        }

        protected override void Back()
        {
            if( TitleScrn.IsShow() )
            {
                TitleScrn.videoAudioOptionsMenu.Hide();
                TitleScrn.optionsMenu.Show();
            }

            // Both checks run independently, so if both screens report shown, both are handled.
            if ( GamePauseScrn.IsShow() )
            {
                GamePauseScrn.optionsMenu.DeselectButtons();
                GamePauseScrn.HideOptions();
            }
        }
    }
}
