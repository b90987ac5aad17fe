namespace App.Core.InputManager
{
	/// <summary>
	/// Thresholds in screen pixels at normal display size; the gestures scale them with
	/// Gestures.DisplayMultiple.
	/// </summary>
	public static class GestureSetting
	{
		/// <summary>
		/// Change of the distance between two fingers that activates a pinch.
		/// </summary>
		public const float PINCH_MIN_POSITION = 20f;

		/// <summary>
		/// Change of the distance between two fingers that activates a rotation.
		/// </summary>
		public const float ROTATION_MIN_POSITION = 20f;
	}
}
