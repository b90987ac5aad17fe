namespace Assets.Scripts.Level
{
    /// <summary>
    /// Layer masks of the level.
    /// </summary>
    public static class Mask
    {
        /// <summary>
        /// Layer 9, the characters' layer: the player and the NPCs (objects that search the living
        /// around them with it leave the player out by id).
        /// </summary>
        public const int PlayerMask = 1 << 9;
    }
}
