namespace Assets.Scripts.Controllers.Game
{
	/// <summary>
	/// Entries of the legacy pause window (Gui/Menu), in button order. MenuManager finds each
	/// button by the entry's name.
	/// </summary>
	public enum Menu
	{
		Continue,
		Restart,
		Sound,
		Exit
	}
}
