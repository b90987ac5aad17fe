/*
 * Turns keyboard, mouse and gamepad input into navigation on the current menu and optional submenu
 * contexts. Init registers Update with FrameCreator. Each Update tracks mouse movement, turns raw
 * input into a queued MenuActionE with ObtainMenuActionFromRawInput, and lets HandleMenuAction
 * apply at most one queued step. It then handles the confirm, secondary and back buttons directly.
 * Gamepad repeat is held off by latches: canBeUpdated for queued actions, and _updown/_leftright
 * for the navigation helpers, each reopened only when the stick comes back to rest.
 */
using System;
using System.Collections.Generic;
using App.View.Interface;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.View.Menu;
using InControl;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    public class MenuInputManager : MonoBehaviour
    {
        public MenuContext menu;
        public SubmenuContext subMenu;

        /// <summary>
        /// Per-frame flags, reset at the start of Update. The navigation helpers check them so that
        /// no more than one of them applies a step in the same frame.
        /// </summary>
        bool menuWasUpdated, submenuWasUpdated;

        /// <summary>
        /// Set when the cursor moves, and cleared when a navigation helper applies a step.
        /// </summary>
        public bool mouseControl = false;
        public Vector3 mousePosition;

        InputDevice _gamepad;

        static MenuInputManager instance = new MenuInputManager();
        public static MenuInputManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Latch for the queued-action path. HandleMenuAction closes it after applying an action.
        /// ObtainMenuActionFromRawInput reopens it only when no gamepad is attached, or when the
        /// stick and D-pad are released.
        /// </summary>
        private bool canBeUpdated = true;
        /// <summary>
        /// Stick latches for the navigation helpers. Each closes after a stick step and reopens
        /// only when its stick axis reads exactly 0.
        /// </summary>
        private bool _updown = true;
        private bool _leftright = true;

        public void SetMenuContext(MenuContext m)
        {
            menu = m;
        }

        public void SetSubmenuContext(SubmenuContext m)
        {
            subMenu = m;
        }

        public void Init()
        {
            FrameCreator.AddNormal(Update);
            // This snapshot keeps the first Update from treating the current cursor position as
            // movement.
            mousePosition = Input.mousePosition;
            _gamepad = InputManager.ActiveDevice;
        }

        private void Update()
        {
            if (menu == null)
                return;

            // Re-read every frame so that a newly attached or swapped device is used.
            _gamepad = InputManager.ActiveDevice;

            if (mousePosition != Input.mousePosition)
            {
                mousePosition = Input.mousePosition;
                mouseControl = true;
            }


            // Cleared before any input is read this frame.
            menuWasUpdated = submenuWasUpdated = false;

            // Queue first, then apply. HandleMenuAction acts only on navigation actions, so
            // confirm and back are handled by the key checks below.
            ObtainMenuActionFromRawInput();
            HandleMenuAction();

            // Q or gamepad Action4 triggers the menu's second forward button, if it has one.
            if (Input.GetKeyDown(KeyCode.Q) || (CheckGamepad() && _gamepad.Action4.WasPressed))
            {
                if (menu.GetForwardButton2() != null)
                    menu.GetForwardButton2().OnClick();
            }

            // Confirm: the selected button takes priority, and with none selected the forward
            // button is used.
            if (Input.GetKeyDown(KeyCode.Return)|| (CheckGamepad() && _gamepad.Action1.WasPressed))
            {
                if (menu.GetSelectedButton() != null)
                    menu.GetSelectedButton().OnClick();
                else if (menu.GetForwardButton() != null)
                    menu.GetForwardButton().OnClick();
            }

            // Back: if the menu has no back button, the pause screen's continue is invoked, after
            // the ignore flags are set when the game is paused. Separately, an open submenu is
            // deselected, exited and cleared, and in that case the menu's back button is not
            // clicked.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace) || (CheckGamepad() && _gamepad.Action2.WasPressed) || (CheckGamepad() && _gamepad.MenuWasPressed))
            {
                if (menu == null || menu.GetBackButton() == null)
                {
                    if (GameController.Instance.Paused)
                    {
                        GameController.Instance.IgnorePauseCheck = true;
                        GameController.Instance.IgnoreControllCheck = true;
                    }
                    GamePauseScreenMenu.OnClickContinue();
                }

                if (subMenu != null)
                {
                    subMenu.DeselectButtons();
                    subMenu.ExitSubmenu();
                    subMenu = null;
                }
                else if (menu != null && menu.GetBackButton() != null)
                    menu.GetBackButton().OnClick();
            }
        }

        /// <summary>
        /// Applies a navigation step from the arrow keys (Down/Right for next, Up/Left for
        /// previous) and from the left stick. The stick's dominant axis picks the direction, both
        /// latches must be open, and a step closes that axis's latch. Example: a stick at (0.8,
        /// 0.3) selects the next button and closes _leftright, which also blocks vertical steps
        /// until LeftStickX reads exactly 0. An arrow key and a stick step can both fire in one
        /// call.
        /// </summary>
        public void HandleMenuNavigation()
        {
            if (menuWasUpdated || submenuWasUpdated)
                return;

            _gamepad = InputManager.ActiveDevice;

            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                menu.SelectNextButton();
                menuWasUpdated = true;
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                menu.SelectPrevButton();
                menuWasUpdated = true;
            }

            float horizontal = 0;
            float vertical = 0;

            if (CheckGamepad())
            {
                horizontal = _gamepad.LeftStickX;
                vertical = _gamepad.LeftStickY;
            }

            if (Math.Abs(horizontal) > Math.Abs(vertical))
            {
                if (horizontal > 0 && _leftright && _updown)
                {
                    menu.SelectNextButton();
                    _leftright = false;
                    menuWasUpdated = true;
                }
                else if (horizontal < 0 && _leftright && _updown)
                {
                    menu.SelectPrevButton();
                    _leftright = false;
                    menuWasUpdated = true;
                }
            }
            else
            {
                if (vertical < 0 && _updown && _leftright)
                {
                    menu.SelectNextButton();
                    _updown = false;
                    menuWasUpdated = true;
                }
                if (vertical > 0 && _updown && _leftright)
                {
                    menu.SelectPrevButton();
                    _updown = false;
                    menuWasUpdated = true;
                }
            }

            // Latches reopen only at exactly 0 on an attached gamepad, so a small nonzero reading
            // keeps them closed.
            if (CheckGamepad() && _gamepad.LeftStickX == 0)
                _leftright = true;
            if (CheckGamepad() && _gamepad.LeftStickY == 0)
                _updown = true;

            if (menuWasUpdated)
                mouseControl = false;
        }

        /// <summary>
        /// Variant in which horizontal input belongs to a submenu. Only the Up/Down keys and the
        /// stick's vertical axis move the selection, and the vertical step ignores _leftright. If
        /// something already updated this frame, _updown is closed and stays closed until a later
        /// call sees LeftStickY at 0.
        /// </summary>
        public void HandleMenuNavigationWithSubmenu()
        {
            if (menuWasUpdated || submenuWasUpdated)
            {
                _updown = false;
                return;
            }

            _gamepad = InputManager.ActiveDevice;

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                menu.SelectNextButton();
                menuWasUpdated = true;
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                menu.SelectPrevButton();
                menuWasUpdated = true;
            }

            float horizontal = 0;
            float vertical = 0;

            if (CheckGamepad())
            {
                horizontal = _gamepad.LeftStickX;
                vertical = _gamepad.LeftStickY;
            }

            float horizontalAbs = Math.Abs(horizontal);
            float verticalAbs = Math.Abs(vertical);

            if (vertical < 0 && _updown)
            {
                menu.SelectNextButton();
                _updown = false;
                menuWasUpdated = true;
            }
            if (vertical > 0 && _updown)
            {
                menu.SelectPrevButton();
                _updown = false;
                menuWasUpdated = true;
            }

            if (CheckGamepad() && _gamepad.LeftStickX == 0)
                _leftright = true;
            if (CheckGamepad() && _gamepad.LeftStickY == 0)
                _updown = true;

            if (menuWasUpdated)
                mouseControl = false;
        }

        void HandleSubmenuNavigation()
        {
            if (subMenu == null || menuWasUpdated || submenuWasUpdated) return;

            _gamepad = InputManager.ActiveDevice;

            float horizontal = 0;
            float vertical = 0;

            if (CheckGamepad())
            {
                horizontal = _gamepad.LeftStickX;
                vertical = _gamepad.LeftStickY;
            }
                

            float horizontalAbs = Math.Abs(horizontal);
            float verticalAbs = Math.Abs(vertical);

            if (verticalAbs > horizontalAbs) return;

            if (Input.GetKeyDown(KeyCode.RightArrow) || (CheckGamepad() && _gamepad.LeftStickX > 0 && _leftright))
            {
                _leftright = false;
                subMenu.NextValue();
                submenuWasUpdated = true;
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow) || (CheckGamepad() && _gamepad.LeftStickX < 0 && _leftright))
            {
                _leftright = false;
                subMenu.PreviousValue();
                submenuWasUpdated = true;
            }
            else if (CheckGamepad() && _gamepad.LeftStickX == 0)
                _leftright = true;

            if (submenuWasUpdated)
                mouseControl = false;
        }

        /// <summary>
        /// no marks an empty queue in HandleMenuAction. select is queued by
        /// ObtainMenuActionFromRawInput but, like back, has no case in HandleMenuAction's switch.
        /// </summary>
        public enum MenuActionE
        {
            no,
            next,
            previous,
            submenuNext,
            submenuPrevious,
            select,
            back
        }

        /// <summary>
        /// Filled by ObtainMenuActionFromRawInput and drained by every call of HandleMenuAction,
        /// which keeps only the first entry.
        /// </summary>
        public List<MenuActionE> menuActions = new List<MenuActionE>();

        public bool IsActiveMenu()
        {
            return menu != null;
        }

        /// <summary>
        /// Adds at most one action per call, checked in priority order: submenu next, next, submenu
        /// previous, previous, select. With a submenu open, Right and Left change its value.
        /// Without one, they fall through to next and previous along with Down and Up.
        /// </summary>
        public void ObtainMenuActionFromRawInput()
        {
            // Reopens the latch when the stick is inside a 0.2 dead zone on both axes and no D-pad
            // direction is held. With no attached gamepad it reopens every frame, since GetKeyDown
            // already fires only once per press.
            if (CheckGamepad() && Math.Abs(_gamepad.LeftStickX) < 0.2 && Math.Abs(_gamepad.LeftStickY) < 0.2 && !_gamepad.DPad.Up && !_gamepad.DPad.Down && !_gamepad.DPad.Left && !_gamepad.DPad.Right)
                canBeUpdated = true;
            if (!CheckGamepad())
                canBeUpdated = true;

            float horizontal = 0;
            float vertical = 0;

            if (CheckGamepad())
            {
                horizontal = _gamepad.LeftStickX;
                vertical = _gamepad.LeftStickY;
            }

            float horizontalAbs = Math.Abs(horizontal);
            float verticalAbs = Math.Abs(vertical);

            // A stick direction needs the dominant axis beyond 0.5. Example: with no submenu, a
            // stick at (0.7, 0.1) sets goRight, goright stays false, and goDown_ queues next.
            bool goUp = verticalAbs > horizontalAbs && vertical > 0.5;
            bool goDown = verticalAbs > horizontalAbs && vertical < -0.5;

            bool goLeft = horizontalAbs > verticalAbs && horizontal < -0.5;
            bool goRight = horizontalAbs > verticalAbs && horizontal > 0.5;

            bool goright = subMenu != null &&
                (Input.GetKeyDown(KeyCode.RightArrow) || (CheckGamepad() && _gamepad.DPad.Right) || goRight);
            if (goright)
            {
                menuActions.Add(MenuActionE.submenuNext);
                return;
            }
            bool goDown_ = Input.GetKeyDown(KeyCode.RightArrow)
                       || Input.GetKeyDown(KeyCode.DownArrow)
                       || goDown
                       || goRight
                       || (CheckGamepad() && _gamepad.DPad.Right)
                       || (CheckGamepad() && _gamepad.DPad.Down);
            if (goDown_)
            {
                menuActions.Add(MenuActionE.next);
                return;
            }

            bool goleft = subMenu != null &&
                (Input.GetKeyDown(KeyCode.LeftArrow) || (CheckGamepad() && _gamepad.DPad.Left) || goLeft);
            if (goleft)
            {
                menuActions.Add(MenuActionE.submenuPrevious);
                return;
            }
            bool goUp_ = Input.GetKeyDown(KeyCode.LeftArrow)
                       || Input.GetKeyDown(KeyCode.UpArrow)
                       || goUp
                       || goLeft
                       || (CheckGamepad() && _gamepad.DPad.Left)
                       || (CheckGamepad() && _gamepad.DPad.Up);
            if (goUp_)
            {
                menuActions.Add(MenuActionE.previous);
                return;
            }

            bool enter = Input.GetKeyDown(KeyCode.Return) || (CheckGamepad() && _gamepad.Action1.WasPressed);

            if (enter)
            {
                menuActions.Add(MenuActionE.select);
            }
        }

        /// <summary>
        /// Applies the first queued action only while canBeUpdated is open, then closes it. While
        /// it is closed, anything queued is discarded, so a held stick or D-pad gives a single step
        /// until released.
        /// </summary>
        public void HandleMenuAction()
        {
            var action = MenuActionE.no;

            if (!canBeUpdated)
            {
                menuActions.Clear();
                return;
            }

            if (menuActions.Count > 0)
            {
                action = menuActions[0];
                menuActions.Clear();

                canBeUpdated = false;
            }

            if (action.Equals(MenuActionE.no))
                return;

            switch (action)
            {
                case MenuActionE.submenuNext:
                    HandleSubmenuMenuActionNext();
                    break;
                case MenuActionE.submenuPrevious:
                    HandleSubmenuActionPrevious();
                    break;
                case MenuActionE.next:
                    HandleMenuActionNext();
                    break;
                case MenuActionE.previous:
                    HandleMenuActionPrevious();
                    break;
            }
        }

        public void HandleMenuActionNext()
        {
            if (menu != null)
                menu.SelectNextButton();
        }

        public void HandleMenuActionPrevious()
        {
            if (menu != null)
                menu.SelectPrevButton();
        }

        public void HandleSubmenuMenuActionNext()
        {
            if (subMenu != null)
                subMenu.NextValue();
        }

        public void HandleSubmenuActionPrevious()
        {
            if (subMenu != null)
                subMenu.PreviousValue();
        }

        /// <summary>
        /// True only for a non-null device that is not InputDevice.Null and is attached. Every
        /// gamepad read in this class is guarded by it.
        /// </summary>
        private bool CheckGamepad()
        {
            if (_gamepad != null && _gamepad != InputDevice.Null && _gamepad.IsAttached)
                return true;

            return false;
        }
    }
}
