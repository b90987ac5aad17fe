/*
 * Finds a SteamStatsAndAchievements component in the scene when enabled. On each OnGUI pass it has
 * that component render its immediate-mode GUI, followed by 10 pixels of spacing.
 */
using UnityEngine;
using Steamworks;
using Assets.Scripts.Controllers.Game.AchievementController;

internal class SpaceWarClient : MonoBehaviour
{
    private SteamStatsAndAchievements m_StatsAndAchievements = null;

    private void OnEnable()
    {
        m_StatsAndAchievements = UnityEngine.Object.FindObjectOfType<SteamStatsAndAchievements>();
    }

    /// <summary>
    /// Renders UI.
    /// </summary>
    private void OnGUI()
    {
        m_StatsAndAchievements.Render();
        GUILayout.Space(10);
    }
}
