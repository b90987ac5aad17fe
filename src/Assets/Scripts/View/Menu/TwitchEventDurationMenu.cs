/*
 * Provides a Twitch timing menu with two rows, vote duration and pause duration, each backed by a
 * submenu that holds a fixed list of mm:ss choices and writes the chosen one into the game
 * options. Clicking a row hands menu input to its submenu and selects that submenu's buttons, and
 * deselecting the menu also deselects both submenus. Each submenu reads the stored option when it
 * is constructed to pick its starting entry. Its two buttons are wired to the base PreviousValue
 * and NextValue, and ApplyChanges stores the value and refreshes the options.
 */
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Engine;
using App.Core.ButtonsManager;
using static App.View.Gui;
using App.View.Interface;
using System;
using UnityEngine;

namespace Assets.Scripts.View.Menu
{
	public class TwitchEventDurationMenu : MenuContext
    {

        /// <summary>
        /// These are kept as fields so the click handlers pass MenuInputManager the same instances
        /// that were added to _submenuList.
        /// </summary>
        SubmenuContext voteDuration;
        SubmenuContext pauseDuration;

		public TwitchEventDurationMenu()
		{
		}

        protected override void OnShow()
        {
            if (!buttonsCreated)
            {
                CreateButtons();
            }
      
            // Called on every show, whereas the call inside CreateButtons only happens the first
            // time.
            UpdateMenu();
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "TwitchEventDurationMenu");
        }

        protected override void CreateButtons()
        {
            //voteDuration
            voteDuration = new TwitchVoteDurationSubmenu(_menuButtonsGO[0]);
            _submenuList.Add(voteDuration);
            // Passes null for the first callback and the handler as the third argument, unlike the
            // plain menus, which pass the handler second.
            GestureButton gbutton = new GestureButton(_menuButtonsGO[0], null, OnClickTwitchVoteDuration);
            gbutton.SetLabel(Lang.Transl("vote duration").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            //pauseDuration
            pauseDuration = new TwitchPauseDurationSubmenu(_menuButtonsGO[1]);
            _submenuList.Add(pauseDuration);
            gbutton = new GestureButton(_menuButtonsGO[1], null, OnClickTwitchPauseDuration);
            gbutton.SetLabel(Lang.Transl("pause duration").ToUpper());
            gbutton.SetLabelColors(GuiTextGreen, GuiTextBlue);
            _menuButtons.Add(gbutton);

            buttonsCreated = true;

            UpdateMenu();
        
        }

        public override void DeselectButtons()
        {
            base.DeselectButtons();
            // Extends the base deselection to every submenu in _submenuList.
            _submenuList.ForEach(e => e.DeselectButtons());
        }


        private void OnClickTwitchVoteDuration()
        {
            // Input is routed to the submenu before its buttons are selected; the pause handler
            // below uses the same order.
            MenuInputManager.Instance.SetSubmenuContext(voteDuration);
            voteDuration.SelectButtons();
        }

        private void OnClickTwitchPauseDuration()
        {
            MenuInputManager.Instance.SetSubmenuContext(pauseDuration);
            pauseDuration.SelectButtons();
        }

	}



    public class TwitchPauseDurationSubmenu : SubmenuContext
    {

        public TwitchPauseDurationSubmenu(GameObject clip)
        {
            Init(clip);
        }

        /// <summary>
        /// Builds the submenu on the row's GameObject in this order: children first, then five
        /// values from 01:00 to 03:00 in 30-second steps, then the starting value and label, then
        /// the previous and next buttons at child indices 0 and 1.
        /// </summary>
        public void Init(GameObject clip)
        {
            InitChilds(clip);

            // setting values
            availableValueList.Add("01:00");
            availableValueList.Add("01:30");
            availableValueList.Add("02:00");
            availableValueList.Add("02:30");
            availableValueList.Add("03:00");

            // This must follow the filling of the list, because the lookup compares the stored
            // option against these entries. For example, a stored 02:00 stops the loop at index 2.
            ReadCurrentValueFromGameOptions();
            SetNewLabel(currentValue.ToUpper());

            // setting buttons
            GestureButton gbutton = new GestureButton(_menuButtonsGO[0], PreviousValue);

            _menuButtons.Add(gbutton);

            gbutton = new GestureButton(_menuButtonsGO[1], NextValue);
            _menuButtons.Add(gbutton);

        }

        protected override void ApplyChanges() 
        {

            // Stores the string itself, such as 02:30, and then UpdateGameOptions is called to
            // apply it.
            GameOptionsController.Instance.SetTwitchPauseDuration(currentValue);
            GameOptionsController.Instance.UpdateGameOptions();
        }
        
        public void ReadCurrentValueFromGameOptions()
        {

            // Walks the list with a manual counter. When no entry equals the stored string,
            // currentIndex and currentValue keep whatever they held before.
            int index = 0;
            string gameOptionsValue = GameOptionsController.Instance.GetTwitchPauseDuration();

            foreach(string duration in availableValueList)
            {
                // The comparison is exact and case-sensitive, so 2:00 would not match 02:00.
                if (duration.Equals(gameOptionsValue))
                {
                    currentIndex = index;
                    currentValue = availableValueList[currentIndex];
                    break;
                }
                index++;
            }

        }

        /// <summary>
        /// Overrides Back with no action, replacing whatever the base class would do.
        /// </summary>
        protected override void Back()        
        {}
    }

    public class TwitchVoteDurationSubmenu : SubmenuContext
    {

        public TwitchVoteDurationSubmenu(GameObject clip)
        {
            Init(clip);
        }

        /// <summary>
        /// Uses the same setup as the pause submenu, but reads and writes the vote duration option
        /// instead.
        /// </summary>
        public void Init(GameObject clip)
        {

            InitChilds(clip);

            // setting values
            availableValueList.Add("01:00");
            availableValueList.Add("01:30");
            availableValueList.Add("02:00");
            availableValueList.Add("02:30");
            availableValueList.Add("03:00");

            // As in the pause submenu, a stored value of 01:30 would start this submenu at index
            // 1.
            ReadCurrentValueFromGameOptions();
            SetNewLabel(currentValue.ToUpper());

            // setting buttons
            GestureButton gbutton = new GestureButton(_menuButtonsGO[0], PreviousValue);

            _menuButtons.Add(gbutton);

            gbutton = new GestureButton(_menuButtonsGO[1], NextValue);
            _menuButtons.Add(gbutton);

        }

        protected override void ApplyChanges() 
        {

            // Writes the vote duration where the pause submenu writes the pause duration; the
            // value uses the same mm:ss string format.
            GameOptionsController.Instance.SetTwitchVoteDuration(currentValue);
            GameOptionsController.Instance.UpdateGameOptions();

        }


        public void ReadCurrentValueFromGameOptions()
        {

            int index = 0;
            string gameOptionsValue = GameOptionsController.Instance.GetTwitchVoteDuration();

            foreach(string duration in availableValueList)
            {
                if (duration.Equals(gameOptionsValue))
                {
                    currentIndex = index;
                    currentValue = availableValueList[currentIndex];
                    break;
                }
                index++;
            }

        }

        /// <summary>
        /// Back has no action in this submenu either.
        /// </summary>
        protected override void Back()        
        {}




    }
    
}
