using static Assets.Scripts.Controllers.Game.LevelManager;
using UnityEngine;

/// <summary>
/// Enter point
/// </summary>
public class EnterPoint : MonoBehaviour
{
    public static bool appIsInit = false;

    /// <summary>
    /// Static flag for logging
    /// </summary>
    public static bool LogNpc = true;

    public Levels Level;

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

        AppLoader.Init();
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
