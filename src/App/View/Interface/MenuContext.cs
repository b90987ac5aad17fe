/*
 * Base for button menus built from a prefab clip. InitChilds collects child objects named Button0
 * to Button25 under Menu/Buttons and calls the CreateButtons hook, where a subclass wraps them in
 * GestureButtons. It also registers UpdateState to run each frame. Step navigation moves
 * activeButtonIndex through _menuButtons, skipping buttons that cannot be active, are hidden or
 * are inactive; it highlights with MouseOver and clears with MouseOut. DeselectButtons also clears
 * registered submenus and the MenuInputManager submenu context, and DestructChilds unregisters the
 * frame callback and leaves the lists null.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.FrameManager;
using UnityEngine;
using App.View.Screens;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.View.Menu;
using App.Core.ButtonsManager;

namespace App.View.Interface
{
    public class MenuContext : ScreenComponent
    {
        protected bool buttonsCreated = false;
        /// <summary>
        /// Button objects in name order, with missing names skipped; subclasses pair
        /// _menuButtonsGO[i] with the i-th button they add to _menuButtons, so positions in both
        /// lists are expected to line up.
        /// </summary>
        protected List<GameObject> _menuButtonsGO = new List<GameObject>();
        protected List<GestureButton> _menuButtons = new List<GestureButton>();
        protected int _menuButtonWidth = 0;
        /// <summary>
        /// Number of button objects found by InitChilds; navigation bounds use this count rather
        /// than _menuButtons.Count.
        /// </summary>
        protected int _menuButtonsCount = 0;
        protected GameObject _buttonsContainer;
        /// <summary>
        /// Index into _menuButtons of the highlighted button, kept in step by the Select methods.
        /// </summary>
        protected int activeButtonIndex = 0;
        protected GestureButton _backButton = null;
        protected GestureButton _forvardButton = null;
        protected GestureButton _forvardButton2 = null;
		protected List<SubmenuContext> _submenuList = new List<SubmenuContext>();
        protected bool IsScrolable = false;
        protected int ScrollIndex = 0;
        bool visible = true;
        public MenuContext()
            : base(string.Empty)
        {
        }

        protected override void InitChilds()
        {
            GameObject menuGO = GOManager.GetChildByName(_clip, "Menu");
            _menuButtonsGO = new List<GameObject>();

            _buttonsContainer = GOManager.GetChildByName(menuGO, "Buttons");
            // Probes the fixed names Button0 to Button25; a missing name is skipped, so later
            // buttons shift down, e.g. with Button2 absent, Button3 becomes index 2.
            for (int i = 0; i < 26; i++)
			{
				GameObject tmpGO = GOManager.GetChildByName(_buttonsContainer, "Button" + i);
                if (tmpGO == null)
                {
                    continue;
                }
                _menuButtonsGO.Add(tmpGO);
                _menuButtonsCount++;
			}

            // Runs after the objects are collected, because subclass overrides index into
            // _menuButtonsGO.
            CreateButtons();
            // UpdateState runs every frame until DestructChilds removes it; the same delegate must
            // be passed to both calls.
            FrameCreator.AddNormal(UpdateState);
        }

        protected virtual void CreateButtons() 
        {
        }

        protected override void DestructChilds()
        {
            // Reactivates every collected button object before the lists are cleared.
            UpdateMenu(true);
            FrameCreator.RemoveNormal(UpdateState);

            _menuButtonsGO.Clear();
            _menuButtonsGO = null;
            _menuButtons.Clear();
            _menuButtons = null;
            _buttonsContainer = null;
        }

        protected void UpdateMenu(bool showAll = false) 
        {
            // Every flag is true, so the loop below activates all collected button objects.
            List<bool> activeGOs = new List<bool>();
            for (int i = 0; i < _menuButtonsCount; i++)
			{
                activeGOs.Add(true);
			}

            int count = 0;
            for (int i = 0; i < _menuButtonsCount; i++)
            {
                GOManager.SetActive(_menuButtonsGO[i], activeGOs[i]);
                count += activeGOs[i] == true? 1: 0;
            }
        }

        protected override void OnHide()
        {
        }

        public void SelectNextButton()
        {
            DeselectButtons();
            // Stops at the last index; the selectability check below then decides whether to
            // recurse or fall back.
            if (activeButtonIndex < _menuButtonsCount - 1)
            {
                activeButtonIndex++;
            }
            // A button is selectable only when CanBeActive, Visible and Active all hold;
            // SelectFirstActive and SelectLastActive use the same test.
            if (_menuButtons[activeButtonIndex].CanBeActive && _menuButtons[activeButtonIndex].Visible == true && _menuButtons[activeButtonIndex].Active == true)
            {
                _menuButtons[activeButtonIndex].MouseOver();
                ScrollTo(activeButtonIndex);
                AudioController.Instance.PlayAudio(AudioController.Instance.S_GUI_CLICK, AudioController.ChannelTypeE.Effects, false, false);
            }
            else if (activeButtonIndex < _menuButtonsCount-1)
            {
                // Recurses to skip an unselectable button; e.g. from index 1 with button 2 hidden,
                // the nested call lands on 3.
                SelectNextButton();
            }
            else
            {
                // At the end with nothing selectable ahead, highlights the last selectable button
                // instead, without scrolling or sound.
                SelectLastActive();
            }            
        }

        public void SelectPrevButton()
        {
            DeselectButtons();
            if (activeButtonIndex > 0)
            {
                activeButtonIndex--;
            }
            if (_menuButtons[activeButtonIndex].CanBeActive && _menuButtons[activeButtonIndex].Visible == true && _menuButtons[activeButtonIndex].Active == true)
            {
                _menuButtons[activeButtonIndex].MouseOver();
                ScrollTo(activeButtonIndex);
                AudioController.Instance.PlayAudio(AudioController.Instance.S_GUI_CLICK, AudioController.ChannelTypeE.Effects, false, false);
            }
            else if (activeButtonIndex > 0)
            {
                // Mirror of the forward case: recurse toward index 0, then fall back to the first
                // selectable button.
                SelectPrevButton();
            }
            else
            {
                SelectFirstActive();
            }
        }

        public void UpdateActiveButtonIndex(int index)
        {
            // Only indices strictly inside the range are stored; 0, the last index and
            // out-of-range values leave activeButtonIndex unchanged.
            if (index > 0 && index < _menuButtonsCount - 1)
            {
                activeButtonIndex = index;
            }
        }

        public GestureButton GetSelectedButton()
        {
            // Returns the first selected button in list order, or null when none is selected.
            foreach (var item in _menuButtons)
            {
                if (item.Selected == true)
                {
                    return item;
                }
            }
            
            return null;
        }

        public virtual void DeselectButtons()
        {
			_menuButtons.ForEach(delegate (GestureButton e) { e.MouseOut(); });
            _submenuList.ForEach(delegate(SubmenuContext e) { e.DeselectButtons(); });
            // Every Select method starts with DeselectButtons, so each navigation step also clears
            // the submenu context.
            MenuInputManager.Instance.SetSubmenuContext(null);
        }

        public void SelectFirstActive()
        {
            DeselectButtons();
            int index = 0;
            bool succsess = false;
            foreach (var item in _menuButtons)
            {
                if (item.CanBeActive == true && item.Visible == true && item.Active == true)
                {
                    item.MouseOver();
                    succsess = true;
                    break;
                }
                index++;
            }

            // With no selectable button, activeButtonIndex keeps its old value and nothing is
            // highlighted.
            if (succsess)
            {
                activeButtonIndex = index;
            }
        }
       
        public void SelectLastActive()
        {
            DeselectButtons();
            int i = 0;
            GestureButton gb = null;
            int index = 0;
            // Keeps overwriting, so the last selectable button wins; with none, the index becomes
            // 0 and nothing is highlighted.
            foreach (var item in _menuButtons)
            {
                if (item.CanBeActive == true && item.Visible == true && item.Active == true)
                {
                    gb = item;
                    index = i;
                }
                i++;
            }

            activeButtonIndex = index;
            if (gb != null)
            {
                gb.MouseOver();
            }
        }

        public void UpdateState()
        {
            int countSelected = 0;

            _menuButtons.ForEach(delegate (GestureButton e) 
            { 
                if (e.Selected == true)
                {
                    countSelected++;
                }
            });

            // Two or more buttons selected at once are all cleared, leaving no highlight until the
            // next selection.
            if (countSelected > 1)
            {
                DeselectButtons();
            }
        }

        public GestureButton GetBackButton()
        {
            return _backButton;
        }

        public GestureButton GetForwardButton()
        {
            return _forvardButton;
        }

        public GestureButton GetForwardButton2()
        {
            return _forvardButton2;
        }
        
        /// <summary>
        /// Hook for scrollable subclasses, called with the new index after each successful step
        /// selection.
        /// </summary>
        protected virtual void ScrollTo(int index)
        {
        }

        protected virtual void ScrollFro(int index)
        {
        }
    }
}
