/*
 * Plays the startup splash sequence and then opens the title screen. InitChilds finds the three
 * splash children under the screen clip, deactivates them and fills in the localized autosave
 * notice. OnShow queues a timed chain on a TaskExecutor that fades each splash in or out with
 * pauses between steps. Each fade uses a temporary Alpha wrapper that destroys itself when the
 * fade completes. SkipSplashScreen empties that queue and jumps straight to the title screen.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.View.Menu;
using App.View;
using App.View.Screens;
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
namespace Assets.Scripts.View.Screens
{
	public class SplashScreen : ScreenComponent
	{
		private GameObject splash0;
		private GameObject splash1;
		private GameObject splash2;
		private bool isShowSplash0;
		private bool isShowSplash1;
		private bool isShowSplash2;
		private TaskExecutor taskManager = new TaskExecutor();
		private bool skip;
		public SplashScreenMenu splashScreenMenu = new SplashScreenMenu();
		public SplashScreen() : base(string.Empty, 100)
		{
		}
		public override void PreInit()
		{
			SetBundlPrefab("screen", "SplashScreen");
		}
		protected override void InitChilds()
		{
			this.splash0 = GOManager.GetChildByName(this._clip, "Splash0");
			this.splash0.SetActive(false);
			tk2dTextMesh tk2dTextMesh = GOManager.GetChildByName(this.splash0, "TextMesh").GetComponent<tk2dTextMesh>();
			// Upper-cases the translated string, so the displayed case does not depend on how the
			// translation is written.
			tk2dTextMesh.text = Lang.Transl("THIS GAME SAVES DATA AUTOMATICALLY AT CERTAIN POINTS. DO NOT TURN OFF THE SYSTEM WHILE THE FOLLOWING ICON IS DISPLAYED ON SCREEN").ToUpper();
			tk2dTextMesh.Commit();
			this.splash1 = GOManager.GetChildByName(this._clip, "Splash1");
			this.splash1.SetActive(false);
			this.splash2 = GOManager.GetChildByName(this._clip, "Splash2");
			this.splash2.SetActive(false);
			this.splashScreenMenu.Init(99);
		}
		/// <summary>
		/// Activates the clip, forces it to alpha 0, then fades it to 1 over 30; the wrapper is
		/// discarded in the completion callback.
		/// </summary>
		private void ShowSplash(GameObject clip)
		{
			clip.SetActive(true);
			Alpha alpha = new Alpha(clip);
			alpha.SetAlpha(0.0);
			alpha.OnFadeIn = delegate
			{
				alpha.Destruct();
			};
			alpha.FadeIn(1.0, 30, true, 0);
		}
		/// <summary>
		/// The clip is deactivated only inside the fade-out callback, so it stays visible until the
		/// fade reaches 0.
		/// </summary>
		private void HideSplash(GameObject clip)
		{
			Alpha alpha = new Alpha(clip);
			alpha.SetAlpha(1.0);
			alpha.OnFadeOut = delegate
			{
				alpha.Destruct();
				clip.SetActive(false);
			};
			alpha.FadeOut(0.0, 30, 0);
		}
		protected override void DestructChilds()
		{
		}
		public override void OnCompleteShow()
		{
		}
		protected override void OnShow()
		{
			// Steps run in queue order, separated by pauses: splash0 in, 160, out, 60, splash1 in,
			// 60, out, 60, splash2 in, 60, then the title screen.
			this.splashScreenMenu.Show();
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.ShowSplash0)), false);
			this.taskManager.Pause(160);
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.HideSplash0)), false);
			this.taskManager.Pause(60);
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.ShowSplash1)), false);
			this.taskManager.Pause(60);
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.HideSplash1)), false);
			this.taskManager.Pause(60);
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.ShowSplash2)), false);
			this.taskManager.Pause(60);
			this.taskManager.AddInstantTask(new TaskAction(new Action(this.ShowMainMenu)), false);
		}
		protected override void OnHide()
		{
			this.splashScreenMenu.Hide();
		}
		private void StartTween()
		{
		}
		private void ShowSplash0()
		{
			this.ShowSplash(this.splash0);
		}
		private void HideSplash0()
		{
			this.HideSplash(this.splash0);
		}
		private void ShowSplash1()
		{
			this.ShowSplash(this.splash1);
		}
		private void HideSplash1()
		{
			this.HideSplash(this.splash1);
		}
		private void ShowSplash2()
		{
			this.ShowSplash(this.splash2);
		}
		private void HideSplash2()
		{
			this.HideSplash(this.splash2);
		}
		private void ShowMainMenu()
		{
			Gui.ShowScreen(Gui.ScreenType.TitleScreen, null, true, false, false);
		}
		public void SkipSplashScreen()
		{
			MenuInputManager.Instance.SetMenuContext(null);
			// Stop and Clean drop the pending steps, so the queued ShowMainMenu cannot fire a
			// second time after this call.
			this.taskManager.Stop();
			this.taskManager.Clean();
			this.ShowMainMenu();
		}
	}
}
