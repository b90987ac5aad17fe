namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// Extension form of AreaManager.IsWater.
    /// </summary>
    public static class AreaExtensions
    {
        public static bool IsWater(this AreaManager.Areas area)
        {
            return AreaManager.IsWater(area);
        }
    }
}
