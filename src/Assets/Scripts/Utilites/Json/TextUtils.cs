namespace Assets.Scripts.Utilites.Json
{
    public static class TextUtils
    {
        /// <summary>
        /// Counts the occurrences of sub in text that do not overlap, left to right.
        /// </summary>
        public static int CountSubString(string text, string sub)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(sub))
            {
                return 0;
            }
            int count = 0;
            int index = text.IndexOf(sub, System.StringComparison.Ordinal);
            while (index >= 0)
            {
                count++;
                index = text.IndexOf(sub, index + sub.Length, System.StringComparison.Ordinal);
            }
            return count;
        }
    }
}
