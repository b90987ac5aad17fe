/*
 * Unity component that stores a level id, OpenAirWorkshop unless set otherwise.
 */
using Assets.Scripts.Controllers.Game;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
	public class WorkshopBackgroundMono : MonoBehaviour
	{
		public LevelManager.Levels LevelTid = LevelManager.Levels.OpenAirWorkshop;
	}
}
