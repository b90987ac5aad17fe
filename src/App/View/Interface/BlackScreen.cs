/*
 * Screen built with an empty name and 200 passed to the base, using the gui bundle's BlackScreen
 * prefab.
 */
#pragma warning disable 1591

namespace App.View.Interface
{
    public class BlackScreen : Screens.ScreenComponent
    {
        public BlackScreen()
            : base(string.Empty, 200)
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("gui", "BlackScreen");
        }
    }
}
