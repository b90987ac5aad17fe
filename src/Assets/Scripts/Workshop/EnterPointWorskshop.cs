/*
 * MonoBehaviour on the scene's "EnterPoint" object that starts the workshop. Awake resets the time
 * scale, turns NPC logging off outside the editor, applies the inspector localisation and runs
 * ApploaderWorkshop.Init. During Init the saved language comes back through SetLanguage, which can
 * override the inspector choice.
 */
using System;
using Assets.Scripts.Controllers.Engine;
using UnityEngine;
using Assets.Scripts.Controllers.Game;

namespace Assets.Scripts.Workshop
{
    public class EnterPointWorskshop:MonoBehaviour
	{
        private bool _needRescan = true;

        /// <summary>
        /// Inspector value applied in Awake; SetLanguage overwrites it for a recognised code.
        /// </summary>
        public Localisator.LocalisationE Loclisation = Localisator.LocalisationE.Russian;

        /// <summary>
        /// Passed, truncated to ints, together with Override to DisplayController.Init.
        /// </summary>
        public Vector2 ScreenOverride = new Vector2(1280,720);
        public bool Override = true;
        
        

        public static bool appIsInit = false;
		public LevelManager.Levels Level = LevelManager.Levels.MiamiWorkshop;

        public bool Vibration;
        /// <summary>
        /// Defaults to true; Awake clears it outside the editor.
        /// </summary>
        public static bool LogNpc = true; 

        void Awake()
        {           
            // Sets normal speed before any initialisation runs.
            Time.timeScale = 1.0f;
            if (!Application.isEditor)
            {
                LogNpc = false;
            }            
            Localisator.Localisation = Loclisation;

            Debug.Log("Application.systemLanguage=" + Application.systemLanguage);
            ApploaderWorkshop.Init();
        }

        public void SetLanguage(string language)
        {
            Debug.Log("SetLanguage" + language);
            // The comparison is exact and case-sensitive, so "EN" does not match. Unknown codes
            // leave the current localisation, and a null language throws at the first Equals.
            if (language.Equals("en"))
            {
                Loclisation = Localisator.LocalisationE.English;
                Localisator.Localisation = Loclisation;
            }
            else if (language.Equals("ru"))
            {
                Loclisation = Localisator.LocalisationE.Russian;
                Localisator.Localisation = Loclisation;
            }
            else if (language.Equals("de"))
            {
                Loclisation = Localisator.LocalisationE.Deuche;
                Localisator.Localisation = Loclisation;
            }
            else if (language.Equals("ro"))
            {
                Loclisation = Localisator.LocalisationE.Romanian;
                Localisator.Localisation = Loclisation;
            }
        }
    }
}
