using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using static Assets.Scripts.Controllers.Game.LevelManager;
using UnityEngine;

/// <summary>
/// Enter point
/// </summary>
public class EnterPointMainMenu : MonoBehaviour
{
    public static bool appIsInit = false;

	public string GetLocalisationString()
	{
		return string.Empty;
	}

    /// <summary>
    /// Static flag for logging
    /// </summary>
    public static bool LogNpc = false;

    public Levels Level;
	public Localisator.LocalisationE Loclisation;

	public bool Vibration = false;

    /// <summary>
    /// Init variables in awake
    /// </summary>
    void Awake()
    {
        Time.timeScale = 1f;
        // turn off logging on build
        if (!Application.isEditor)
        {
            LogNpc = false;
        }
		Localisator.Localisation = Loclisation;
		Debug.Log ("Application.systemLanguage=" + Application.systemLanguage);

		GPServicesController.Init();

        AppLoaderMainMenu.Init();
    }
	public void SetLanguage(string language)
	{
		Debug.Log ("SetLanguage" + language);
		if (language.Equals ("en")) {
			Loclisation = Localisator.LocalisationE.English;
			Localisator.Localisation = Loclisation;
			return;
		}
		if (language.Equals ("ru")) {
			Loclisation = Localisator.LocalisationE.Russian;
			Localisator.Localisation = Loclisation;
			return;
		}
		if (language.Equals ("de")) {
			Loclisation = Localisator.LocalisationE.Deuche;
			Localisator.Localisation = Loclisation;
			return;
		}
		if (language.Equals ("ro")) {
			Loclisation = Localisator.LocalisationE.Romanian;
			Localisator.Localisation = Loclisation;
			return;
		}
	}
    /// <summary>
    /// Label for init objects
    /// </summary>
    private bool _needRescan = true;

    /// <summary>
    /// Override resolution
    /// </summary>
    public Vector2 ScreenOverride = new Vector2(1280, 720);

    /// <summary>
    /// Flag for resolution override
    /// </summary>
	public bool Override = true;
}
