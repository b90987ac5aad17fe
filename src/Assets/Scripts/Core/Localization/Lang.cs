using Assets.Scripts.Controllers.Game;

namespace Assets.Scripts.Core.Localization
{
    /// <summary>
    /// Translation of the game's texts. A key is the English text; a key without a translation
    /// answers itself.
    /// </summary>
    public static class Lang
    {
        public static string Transl(string key)
        {
            return Localisator.Translate(key);
        }
    }
}
