/*
 * On start, fills in this object's Keyboard and Gamepad action titles using the pause screen's
 * localizer.
 */
using App.View.Interface;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.View.Interface
{
	public class ControlsMenuLocalizer : MonoBehaviour
	{
		private void Start()
		{
			GamePauseScreen.LocalizeTitles(gameObject);
		}
	}
}
