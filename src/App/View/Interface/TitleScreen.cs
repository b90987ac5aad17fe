/*
 * Runs the title screen: it loads the TitleScreen prefab from the screen bundle, initialises the
 * title, options and sub-menus plus four popups, and plays a background video while shown. Menu
 * input goes to one MenuContext at a time through MenuInputManager: the title menu once the show
 * completes, the options menu after ShowOptions, and the title menu again after HideOptions. Two
 * info signs show the advance and back button animations with translated labels, and
 * PlayCurrentInputSignAnimation replays them once InitChilds has set them up.
 */
using App.View.Screens;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using Assets.Scripts.View.Windows;
using UnityEngine;

namespace App.View.Interface {
	public class TitleScreen : ScreenComponent {
		
		public MenuContext titleScreenMenu = new TitleScreenMenu();
		public MenuContext optionsMenu = new OptionsMenu();
		public MenuContext videoAudioOptionsMenu = new VideoAndAudioMenu();
		public MenuContext controlsMenu = new ControlsMenu();
		public MenuContext creditsMenu = new CreditsMenu();
		public MenuContext achievementsMenu = new AchievementsMenu();
		public MenuContext cutsceneMenu = new CutscenesMenu();
		public LanguagesMenu languagesMenu = new LanguagesMenu();
		public RewriteSaveGamePopUp rewriteSaveGamePopUp = new RewriteSaveGamePopUp();
		public TitleScreenQuitPopUp quitPopUp = new TitleScreenQuitPopUp();
		public TwitchConfigPopUp twitchConfigPopup = new TwitchConfigPopUp();
		public ChangeLanguagePopUp changeLanguagePopUp = new ChangeLanguagePopUp();
		
		/// <summary>
		/// The video child and its VideoPlane component, cached so OnShow can play it and OnHide
		/// can stop it.
		/// </summary>
		private GameObject videoPlane;
		private VideoPlane videoPlaneComp;
		/// <summary>
		/// BgContainer child, switched on by ShowOptions and off by HideOptions; its Label and
		/// LabelShadow children carry the options title.
		/// </summary>
		private GameObject optionBg;
		/// <summary>
		/// Both stay null until InitChilds runs, which PlayCurrentInputSignAnimation checks before
		/// using them.
		/// </summary>
		private tk2dSpriteAnimator infoSignSelectAnimation;
		private tk2dSpriteAnimator infoSignBackAnimation;
		public GameObject contentContainer;

		public TitleScreen() : base(string.Empty, 200) { }	

		public override void PreInit() {
			SetBundlPrefab("screen", "TitleScreen");
		}		

		protected override void InitChilds() {

			this.videoPlane = GOManager.GetChildByName(this._clip, "VideoPlane");
			this.videoPlaneComp = videoPlane.GetComponent<VideoPlane>();			

			this.optionBg = GOManager.GetChildByName(this._clip, "BgContainer");
			this.contentContainer = GOManager.GetChildByName(this._clip, "Content");


			this.titleScreenMenu.Init(100);
			// The input manager is initialised right after the title menu and before the other
			// menus and popups.
			MenuInputManager.Instance.Init();
			
			this.optionsMenu.Init(90);
			this.videoAudioOptionsMenu.Init(80);
			this.languagesMenu.Init(80);
			this.controlsMenu.Init(80);
			this.creditsMenu.Init(80);
			this.achievementsMenu.Init(80);
			this.cutsceneMenu.Init(80);

			this.rewriteSaveGamePopUp.Init(0);
			this.quitPopUp.Init(0);
			this.twitchConfigPopup.Init(0);
			this.changeLanguagePopUp.Init(0);			


			GameObject infoSigns = GOManager.GetChildByName(this._clip, "InfoSigns");
			GameObject infoSignSelect = GOManager.GetChildByName(infoSigns, "InfoSignSelect");
			this.infoSignSelectAnimation = GOManager.GetChildByName( infoSignSelect, "UObjSign").GetComponent<tk2dSpriteAnimator>();
			// The clip name comes from InputButtonSignController.GetAdvanceButton; the back sign
			// below does the same with GetBackButton.
			this.infoSignSelectAnimation.Play( InputButtonSignController.Instance.GetAdvanceButton() );
			tk2dTextMesh infoSelectText = GOManager.GetChildByName(infoSignSelect, "Title").GetComponent<tk2dTextMesh>();			
			infoSelectText.text = Lang.Transl( "select" ).ToUpper();
			// A tk2dTextMesh only shows new text after Commit.
			infoSelectText.Commit();
			

			GameObject infoBack = GOManager.GetChildByName(infoSigns, "InfoSignBack");
			this.infoSignBackAnimation = GOManager.GetChildByName(infoBack, "UObjSign").GetComponent<tk2dSpriteAnimator>();
			this.infoSignBackAnimation.Play( InputButtonSignController.Instance.GetBackButton() );
			tk2dTextMesh infoBackText = GOManager.GetChildByName(infoBack, "Title").GetComponent<tk2dTextMesh>();			
			infoBackText.text = Lang.Transl( "back" ).ToUpper();
			infoBackText.Commit();
		}	
		

		protected override void DestructChilds() {}	


		/// <summary>
		/// Input is handed to the title menu here, after the base show has completed, rather than
		/// in OnShow.
		/// </summary>
		public override void OnCompleteShow() {
			base.OnCompleteShow();
			MenuInputManager.Instance.SetMenuContext( this.titleScreenMenu );
		}

		protected override void OnShow() {
			this.titleScreenMenu.Show();	
			// Selecting the first active entry right after Show leaves the menu with a selection
			// when it opens.
			this.titleScreenMenu.SelectFirstActive();
			this.videoPlaneComp.Play();
	    }


	    protected override void OnHide() {
	    	this.titleScreenMenu.Hide();
	    	this.videoPlaneComp.Stop();
	    }


	    /// <summary>
	    /// Opens the options layer while the title menu stays shown and moves input to the options
	    /// menu; the title is translated again on each call and written to both label and shadow so
	    /// they match.
	    /// </summary>
	    public void ShowOptions() {
	    	this.optionBg.SetActive( true );
	    	this.optionsMenu.Show();
	    	this.optionsMenu.SelectFirstActive();
			MenuInputManager.Instance.SetMenuContext( this.optionsMenu );

			string label = Lang.Transl("options").ToUpper();

			tk2dTextMesh title = GOManager.GetChildByName( this.optionBg, "Label" ).GetComponent<tk2dTextMesh>();			
			title.text = label;
			title.Commit();

			tk2dTextMesh titleShadow = GOManager.GetChildByName( this.optionBg, "LabelShadow" ).GetComponent<tk2dTextMesh>();			
			titleShadow.text = label;
			titleShadow.Commit();

	    }
	    
	    /// <summary>
	    /// Reverses ShowOptions: background and options menu are hidden, the options selection is
	    /// cleared, and input returns to the title menu.
	    /// </summary>
	    public void HideOptions() {
	    	this.optionBg.SetActive( false );
	    	this.optionsMenu.Hide();
	    	this.optionsMenu.DeselectButtons();
			MenuInputManager.Instance.SetMenuContext( this.titleScreenMenu );
	    }


	    public void PlayCurrentInputSignAnimation() {
	    	// Returns quietly if InitChilds has not yet found the animators.
	    	if ( this.infoSignSelectAnimation == null || this.infoSignBackAnimation == null ) return;
	    	this.infoSignSelectAnimation.Play( InputButtonSignController.Instance.GetAdvanceButton() );
	    	this.infoSignBackAnimation.Play( InputButtonSignController.Instance.GetBackButton() );
	    }
	}
}
