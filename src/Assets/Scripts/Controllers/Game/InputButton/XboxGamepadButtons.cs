/*
 * Supplies the Xbox gamepad variant of each input prompt, as animation states and string
 * identifiers. InputButtonSignController selects it while an InControl device is active.
 */
using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Controllers.Game.InputButton {
    public class XboxGamepadButtons : IInputButtonSign {
        #region Public

        public SignBase.StateAnimationTypeE GetAttackButtonSign() {
            return SignBase.StateAnimationTypeE.XboxAttackButton;
        }

        public SignBase.StateAnimationTypeE GetDanceButtonSign() {
            return SignBase.StateAnimationTypeE.XboxDanceButton;
        }

        public SignBase.StateAnimationTypeE GetUseGoButtonSign() {
            return SignBase.StateAnimationTypeE.XboxUseGoButton;
        }

        /// <summary>
        /// Use-item maps to the RB button sign here, while the pick action below uses the member
        /// named for the hand-item button.
        /// </summary>
        public SignBase.StateAnimationTypeE GetUseItemButtonSign() {
            return SignBase.StateAnimationTypeE.XboxRBButton;
        }

        public SignBase.StateAnimationTypeE GetPickButtonSign() {
            return SignBase.StateAnimationTypeE.XboxUseHandItemButton;
        }

        public SignBase.StateAnimationTypeE GetAimButtonSign() {
            return SignBase.StateAnimationTypeE.XboxAimButton;
        }

        public string GetAdvanceButton() {
            return "XboxAdvanceButton";
        }

        public string GetBackButton() {
            return "XboxBackButton";
        }

        public string GetAdditionalActionButton() {
            return "XboxAdditionalActionButton";
        }

        /// <summary>
        /// Vertical and horizontal selectors return the same "XboxStick" identifier, so callers
        /// cannot tell them apart by the string.
        /// </summary>
        public string GetVerticalSelectorButton() {
            return "XboxStick";
        }

        public string GetHorizontalSelectorButton() {
            return "XboxStick";
        }
        #endregion
    }


}
