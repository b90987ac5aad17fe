using App.View.Screens;

namespace Assets.Scripts.View.Screens
{
	/// <summary>
	/// The in-level screen. It has no prefab: the level and its HUD are the scene's. Showing it
	/// starts the game; Gui's shadow keeps its loading title up until GameController reports the
	/// level ready through LevelIsInit.
	/// </summary>
	public class GameScreen : ScreenComponent
	{
		private bool levelIsInit;

		public GameScreen() : base(string.Empty)
		{
		}

		protected override void OnShow()
		{
			this.levelIsInit = false;
			AppLoaderMainMenu.StartGame();
		}

		public override bool NeedLoadContent(object data = null)
		{
			return true;
		}

		public override bool IsCompleteLoadContent()
		{
			return this.levelIsInit;
		}

		/// <summary>
		/// Called by GameController 90 frames after it has initialised the level.
		/// </summary>
		public void LevelIsInit()
		{
			this.levelIsInit = true;
		}
	}
}
