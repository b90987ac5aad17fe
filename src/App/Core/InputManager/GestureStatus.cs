namespace App.Core.InputManager
{
	/// <summary>
	/// Finish is also the idle state: a gesture can start only from it, and a cancel returns to it.
	/// </summary>
	public enum GestureStatus
	{
		Start,
		Move,
		Finish,
		Activate
	}
}
