namespace Assets.Scripts.Controllers.Npc
{
    /// <summary>
    /// The signs shown over characters and objects.
    /// </summary>
    public class SignBase
    {
        /// <summary>
        /// Input button signs, named as their clips in the sign animations (Stuff/UObjSign,
        /// Stuff/NpcSign).
        /// </summary>
        public enum StateAnimationTypeE
        {
            KeyboardAttackButton,
            KeyboardPickBodyButton,
            KeyboardDanceButton,
            KeyboardUseGoButton,
            KeyboardUseHandItemButton,
            KeyboardAimButton,
            XboxAttackButton,
            XboxDanceButton,
            XboxUseGoButton,
            XboxRBButton,
            XboxUseHandItemButton,
            XboxAimButton
        }
    }
}
