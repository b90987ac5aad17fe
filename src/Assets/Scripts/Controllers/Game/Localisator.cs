using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
    /// <summary>
    /// The language of the game's texts and its string tables. English is the language of the
    /// keys: its table holds only the keys that are not English text (the language names); each
    /// language has Resources/Localization/&lt;code&gt;.txt, one "key&lt;TAB&gt;translation" a line.
    /// </summary>
    public static class Localisator
    {
        public enum LocalisationE
        {
            English,
            Russian,
            Deuche,
            Romanian
        }

        public static LocalisationE Localisation = LocalisationE.English;

        private static Dictionary<LocalisationE, Dictionary<string, string>> _tables;
        private static Dictionary<LocalisationE, Dictionary<string, string>> _tablesAnyCase;

        /// <summary>
        /// Loads (again) the tables of every language, so that switching the language later needs
        /// no loading.
        /// </summary>
        public static void Init()
        {
            _tables = new Dictionary<LocalisationE, Dictionary<string, string>>();
            _tablesAnyCase = new Dictionary<LocalisationE, Dictionary<string, string>>();
            LoadTable(LocalisationE.English, "en");
            LoadTable(LocalisationE.Russian, "ru");
            LoadTable(LocalisationE.Deuche, "de");
            LoadTable(LocalisationE.Romanian, "ro");
        }

        /// <summary>
        /// The translation of key into the current language: the entry of that exact key, else
        /// the entry that differs only in letter case, else the key itself (a null key gives an
        /// empty text). Loads the tables on first use, so texts can be asked for before Init.
        /// </summary>
        internal static string Translate(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key ?? string.Empty;
            }
            if (_tables == null)
            {
                Init();
            }
            Dictionary<string, string> table;
            string text;
            if (_tables.TryGetValue(Localisation, out table) && table.TryGetValue(key, out text))
            {
                return text;
            }
            if (_tablesAnyCase.TryGetValue(Localisation, out table) && table.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private static void LoadTable(LocalisationE localisation, string code)
        {
            Dictionary<string, string> table = new Dictionary<string, string>(StringComparer.Ordinal);
            Dictionary<string, string> tableAnyCase = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            _tables[localisation] = table;
            _tablesAnyCase[localisation] = tableAnyCase;

            TextAsset asset = Resources.Load<TextAsset>("Localization/" + code);
            if (asset == null)
            {
                Debug.LogError("Localisator: no string table Localization/" + code);
                return;
            }
            string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
            foreach (string line in lines)
            {
                int tab = line.IndexOf('\t');
                if (tab <= 0)
                {
                    continue;
                }
                string key = line.Substring(0, tab);
                string text = line.Substring(tab + 1);
                table[key] = text;
                if (!tableAnyCase.ContainsKey(key))
                {
                    tableAnyCase[key] = text;
                }
            }
        }
    }
}
