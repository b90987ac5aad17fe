/*
 * At Start, logs whether SteamManager is initialized. Only when it is, fetches the
 * SteamStatsAndAchievements component from the scene object named SteamController.
 */
using Steamworks;
using UnityEngine;
using Assets.Scripts.Controllers.Game.AchievementController;

public class SteamScript : MonoBehaviour {

    private Assets.Scripts.Controllers.Game.AchievementController.SteamStatsAndAchievements steamStatsAndAchievements;
    bool updateachievement = false;
    int counter = 0;
	void Start () {
        Debug.Log("SteamManager.Initialized=" + SteamManager.Initialized);
	    if (SteamManager.Initialized)
	    {
            steamStatsAndAchievements = GameObject.Find("SteamController").GetComponent<SteamStatsAndAchievements>();
        }
	}
}
