/*
 * Supplies the keyboard variant of each input prompt, as a sign animation state for actions and as
 * a plain string identifier for menu buttons and selectors. It is one of the two mappings
 * InputButtonSignController switches between.
 */
using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Controllers.Game.InputButton {
    public class KeyboardButtons : IInputButtonSign {
        #region Public

        /// <summary>
        /// The action getters return the Keyboard-prefixed members of SignBase.StateAnimationTypeE,
        /// one per action.
        /// </summary>
        public SignBase.StateAnimationTypeE GetAttackButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardAttackButton;
        }

        public SignBase.StateAnimationTypeE GetPickButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardPickBodyButton;
        }

        public SignBase.StateAnimationTypeE GetDanceButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardDanceButton;
        }

        public SignBase.StateAnimationTypeE GetUseGoButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardUseGoButton;
        }

        public SignBase.StateAnimationTypeE GetUseItemButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardUseHandItemButton;
        }

        public SignBase.StateAnimationTypeE GetAimButtonSign() {
            return SignBase.StateAnimationTypeE.KeyboardAimButton;
        }

        /// <summary>
        /// Menu buttons and selectors are returned as string identifiers, not enum values, and
        /// callers compare them as plain strings.
        /// </summary>
        public string GetAdvanceButton() {
            return "KeyboardAdvanceButton";
        }

        public string GetBackButton() {
            return "KeyboardBackButton";
        }

        public string GetAdditionalActionButton() {
            return "KeyboardAdditionalActionButton";
        }

        /// <summary>
        /// Vertical and horizontal selection use separate keyboard identifiers, unlike the gamepad
        /// mapping.
        /// </summary>
        public string GetVerticalSelectorButton() {
            return "KeyboardVerticalArrows";
        }

        public string GetHorizontalSelectorButton() {
            return "KeyboardHorizontalArrows";
        }
        #endregion
    }
}
