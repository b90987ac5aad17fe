namespace Assets.Scripts.Core.Localization
{
    /// <summary>
    /// Texts used by name; like every key of Lang, each is its English text.
    /// </summary>
    public static class GameTextKeys
    {
        public const string MAIN_MENU_OPTION_MENU_BTN_DECREASE_VALUE = "-";
        public const string MAIN_MENU_OPTION_MENU_BTN_INCREASE_VALUE = "+";
    }
}
