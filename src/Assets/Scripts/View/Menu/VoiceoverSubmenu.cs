using UnityEngine;
using App.View.Interface;
using App.Core.ButtonsManager;
using static App.View.Gui;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Engine;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// Voiceover volume stepper, as SoundSubmenu: eleven steps, from 0 to 100 in tens, kept as
    /// strings. Minus and plus move through them.
    /// </summary>
    public class VoiceoverSubmenu : SubmenuContext
    {
        public VoiceoverSubmenu(GameObject clip)
        {
            Init(clip);
        }

        public void Init(GameObject clip)
        {
            InitChilds(clip);

            // Entries must equal the integer text of the stored value. A stored 35 matches nothing
            // and leaves currentIndex and currentValue unchanged.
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
            // Read before SetNewLabel so the label shows the stored value.
            ReadCurrentValueFromGameOptions();
            SetNewLabel(currentValue.ToUpper());

            // Minus is bound to Button0 and plus to Button1.
            GestureButton minusButton = new GestureButton(_menuButtonsGO[0], PreviousValue);
            minusButton.SetLabel(Lang.Transl("").ToUpper());
            _menuButtons.Add(minusButton);

            GestureButton plusButton = new GestureButton(_menuButtonsGO[1], NextValue);
            plusButton.SetLabel(Lang.Transl("").ToUpper());
            _menuButtons.Add(plusButton);
        }

        protected override void ApplyChanges()
        {
            GameOptionsController.Instance.SetVoiceoverVolume(currentValue);
            GameOptionsController.Instance.UpdateGameOptions();
        }

        public void ReadCurrentValueFromGameOptions()
        {
            int index = 0;
            // The int cast drops any fractional part, so 70.9 matches "70".
            int tmpValue = (int)GameOptionsController.Instance.GetVoiceoverVolume();
            foreach (string item in availableValueList)
            {
                if (item.Equals(tmpValue.ToString()))
                {
                    currentIndex = index;
                    currentValue = availableValueList[currentIndex];
                    break;
                }
                index++;
            }
        }

        protected override void Back()
        {
            // Both checks run independently. The title screen returns to the options menu, and the
            // pause screen closes its options.
            if (TitleScrn.IsShow())
            {
                TitleScrn.videoAudioOptionsMenu.Hide();
                TitleScrn.optionsMenu.Show();
            }
            
            if (GamePauseScrn.IsShow())
            {
                GamePauseScrn.optionsMenu.DeselectButtons();
                GamePauseScrn.HideOptions();
            }
        }
    }
}
