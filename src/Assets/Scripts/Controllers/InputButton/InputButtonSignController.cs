/*
 * Presents one IInputButtonSign that forwards every prompt query to either the keyboard or the
 * Xbox mapping. Init builds both mappings, starts on the gamepad and checks InControl's active
 * device at once. It then registers a per-frame check gated by a DelayActionController, and each
 * change of input type tells the GUI to refresh its sign animations. Getters need Init to have run
 * first, since the current mapping is null before it.
 */
using System;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.InputButton;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.FrameManager;
using InControl;
using UnityEngine;

namespace Assets.Scripts.Controllers.InputButton {
    public class InputButtonSignController : MonoBehaviour,IInputButtonSign {
        #region Nested

        public enum InputTypeTypeE {
            Keyboard = 0, XboxGamepad = 1
        }

        #endregion

        #region Static

        /// <summary>
        /// Shared instance returned by Instance; all callers reach the same current mapping through
        /// it.
        /// </summary>
        private static readonly InputButtonSignController _instance = new InputButtonSignController();

        #endregion

        #region Vars

        /// <summary>
        /// Tracks the active mapping so SetInputSystem switches, and refreshes the GUI, only on an
        /// actual change.
        /// </summary>
        private InputButtonSignController.InputTypeTypeE currentInputType;
        private IInputButtonSign currentInput;
        private IInputButtonSign keyboardInput;
        private IInputButtonSign xboxGamepadInput;
        /// <summary>
        /// Gates how often the per-frame check actually runs.
        /// </summary>
        private DelayActionController delayAction=new DelayActionController(15);
        #endregion

        #region Public

        /// <summary>
        /// Starting on the gamepad means that, with no device present, the first check switches to
        /// the keyboard and refreshes the GUI. With a device present, nothing changes and no
        /// refresh happens here.
        /// </summary>
        public void Init() {
            keyboardInput = new KeyboardButtons();
            xboxGamepadInput = new XboxGamepadButtons();
            currentInput = xboxGamepadInput;
            currentInputType = InputTypeTypeE.XboxGamepad;
            CheckInputSystem();

            FrameCreator.AddNormal(CheckCurrentInputSystem);
        }

        public void SetInputSystem(InputTypeTypeE inputType) {
            if (!currentInputType.Equals(inputType)) {
                SetNewInputType(inputType);
            }
        }

        public static InputButtonSignController Instance {
            get { return _instance; }
        }

        #endregion


        public SignBase.StateAnimationTypeE GetAttackButtonSign() {
            return currentInput.GetAttackButtonSign();
        }

        public SignBase.StateAnimationTypeE GetPickButtonSign() {
            return currentInput.GetPickButtonSign();
        }

        public SignBase.StateAnimationTypeE GetUseGoButtonSign() {
            return currentInput.GetUseGoButtonSign();
        }

        public SignBase.StateAnimationTypeE GetUseItemButtonSign() {
            return currentInput.GetUseItemButtonSign();
        }

        public SignBase.StateAnimationTypeE GetDanceButtonSign() {
            return currentInput.GetDanceButtonSign();
        }

        public SignBase.StateAnimationTypeE GetAimButtonSign() {
            return currentInput.GetAimButtonSign();
        }

        public string GetAdvanceButton() {
            return currentInput.GetAdvanceButton();
        }

        public string GetBackButton() {
            return currentInput.GetBackButton();
        }

        public string GetAdditionalActionButton() {
            return currentInput.GetAdditionalActionButton();
        }

        #region Private

        /// <summary>
        /// Every branch also refreshes the GUI sign animation, so prompts on screen follow the new
        /// mapping. Values outside the two members fall back to the keyboard.
        /// </summary>
        private void SetNewInputType(InputTypeTypeE inputType) {
            switch (inputType) {
                case InputTypeTypeE.Keyboard:
                    currentInput = keyboardInput;
                    currentInputType = inputType;
                    App.View.Gui.UpdateCurrentInputSignAnimation();
                    break;
                case InputTypeTypeE.XboxGamepad:
                    currentInput = xboxGamepadInput;
                    currentInputType = inputType;
                    App.View.Gui.UpdateCurrentInputSignAnimation();
                    break;
                default:
                    currentInput = keyboardInput;
                    currentInputType = inputType;
                    App.View.Gui.UpdateCurrentInputSignAnimation();
                    break;
            }
        }

        /// <summary>
        /// Called every frame through FrameCreator and returns early unless the delay controller
        /// allows an action.
        /// </summary>
        private void CheckCurrentInputSystem() {
            if(!delayAction.ActionAvailable()){
                return;
            }

            CheckInputSystem();
        }

        private void CheckInputSystem()
        {
            // Any active InControl device other than InputDevice.Null selects the gamepad mapping;
            // otherwise the keyboard mapping is used.
            if (InputManager.ActiveDevice != null && InputManager.ActiveDevice != InputDevice.Null)
                {
                    SetInputSystem(InputTypeTypeE.XboxGamepad);
                }
            else {
                SetInputSystem(InputTypeTypeE.Keyboard);
            }
        }



        #endregion




        /// <summary>
        /// Forwarded to the current mapping, so with the gamepad the vertical and horizontal
        /// selectors return the same identifier.
        /// </summary>
        public string GetVerticalSelectorButton() {
            return currentInput.GetVerticalSelectorButton();
        }

        public string GetHorizontalSelectorButton() {
            return currentInput.GetHorizontalSelectorButton();
        }
    }
}
