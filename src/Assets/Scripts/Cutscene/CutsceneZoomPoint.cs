using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// A camera focus of a cutscene (a child of FocusPoints): the camera's zoom factor and where
	/// it looks.
	/// </summary>
	public class CutsceneZoomPoint : MonoBehaviour
	{
		public float Zoom = 1f;

		public Vector2 Location = Vector2.zero;
	}
}
