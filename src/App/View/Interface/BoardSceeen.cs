/*
 * Drives a level-select board screen. On init it looks up children of the loaded clip by name,
 * caches text meshes, input-hint animators and per-level pin objects, and fills static labels with
 * translated text. Each show reveals pins up to the saved current level, animating the newest one,
 * shows the levels menu, and registers a per-frame check that copies the skin menu's description
 * into the item title. Hiding removes that check and clears the menu input context.
 * SelectItemsMenu and DisableItemsContainer switch the hint between level and skin selection, and
 * UpdateScoreAndTime writes a score and a formatted time into the labels.
 */
using System;
using System.Collections.Generic;
using App.View.Screens;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.SaveGame;
using Assets.Scripts.Controllers.InputButton;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.View.Menu;
using Holoville.HOTween;
using UnityEngine;
using Input = UnityEngine.Input;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;
using FrameManager = Assets.Scripts.Core.FrameManager;

namespace App.View.Interface
{
    public class BoardSceeen : ScreenComponent
    {
        /// <summary>
        /// Exclusive upper bound of the pin lookup loop, so pins numbered 2 to 14 are searched;
        /// with Pin1 that gives at most 14 pins.
        /// </summary>
        private const int MAX_LEVEL_COUN = 15;
        public BoardItemsMenu boardItemsMenu = new BoardItemsMenu();
        public BoardLevelsMenu boardLevelsMenu = new BoardLevelsMenu();
        private GameObject FlyersContainer;
        private GameObject PinsContainer;
        private List<FlyerOnBoard> flyerList = new List<FlyerOnBoard>();
        /// <summary>
        /// Pins keyed by level number. Pin1 is stored without a null check and is not deactivated;
        /// later pins are stored only if found.
        /// </summary>
        private Dictionary<int, GameObject> pins = new Dictionary<int, GameObject>();
        /// <summary>
        /// Clipped pin sprites keyed by level number, from 2 upward. InitPins uses them to reveal
        /// the path to each reached level.
        /// </summary>
        private Dictionary<int, tk2dClippedSprite> pinsClipped = new Dictionary<int, tk2dClippedSprite>();

        public GameObject itemsContainer;
        private bool initFlyers;
        private tk2dTextMesh ItemsTitle;
        private tk2dTextMesh ItemsTitleShadow;
        private tk2dTextMesh SelectLevelItemTitle;
        private tk2dTextMesh scoreTitle;
        private tk2dTextMesh scoreValue;
        private tk2dTextMesh timeTitle;
        private tk2dTextMesh timeValue;
        private tk2dSpriteAnimator infoSignSelectAnimation;
        private tk2dSpriteAnimator infoSignBackAnimation;
        private tk2dSpriteAnimator infoSignChangeAnimation;
        /// <summary>
        /// Last description written to the item title by CheckCurrentItemName. It is reset to empty
        /// on hide and when the items container is disabled, so the next poll rewrites the title.
        /// </summary>
        private string currentItemName = string.Empty;


        public BoardSceeen() : base(string.Empty, 200)
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("screen", "BoardScreen");
        }

        protected override void InitChilds()
        {
            boardItemsMenu.Init(199);
            boardLevelsMenu.Init(199);

            // Every lookup below is by child name under _clip, so renaming an object in the prefab
            // breaks the matching line.
            FlyersContainer = GameObjectManager.GOManager.GetChildByName(_clip, "FlyersContainer");
            PinsContainer = GameObjectManager.GOManager.GetChildByName(_clip, "PinsContainer");
            pins.Add(1, GameObjectManager.GOManager.GetChildByName(PinsContainer, "Pin1"));
            // Missing "PinN" or "PinNclipped" children are skipped, so the prefab may hold fewer
            // than 14 levels.
            for (int i = 2; i < MAX_LEVEL_COUN; i++)
            {
                var pin = GameObjectManager.GOManager.GetChildByName(PinsContainer, "Pin" + i);
                var pinClipped = GameObjectManager.GOManager.GetChildByName(PinsContainer, "Pin" + i + "clipped");
                if (pin != null)
                {
                    pins.Add(i, pin);
                    pin.SetActive(false);
                }
                if (pinClipped != null)
                {
                    var sprite = pinClipped.GetComponent<tk2dClippedSprite>();
                    pinsClipped.Add(i, sprite);
                    sprite.gameObject.SetActive(false);
                }
            }

            var infoSigns = GameObjectManager.GOManager.GetChildByName(_clip, "InfoSigns");
            var select = GameObjectManager.GOManager.GetChildByName(infoSigns, "InfoSignSelect");

            infoSignSelectAnimation =
                GameObjectManager.GOManager.GetChildByName(select, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());
            // Only the select hint is activated explicitly; the back and change hints keep the
            // active state they have in the prefab.
            infoSignSelectAnimation.gameObject.SetActive(true);

            var selectTitle = GameObjectManager.GOManager.GetChildByName(select, "Title").GetComponent<tk2dTextMesh>();
            selectTitle.text = Lang.Transl("select").ToUpper();
            selectTitle.Commit();

            var back = GameObjectManager.GOManager.GetChildByName(infoSigns, "InfoSignBack");
            infoSignBackAnimation =
                GameObjectManager.GOManager.GetChildByName(back, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignBackAnimation.Play(InputButtonSignController.Instance.GetBackButton());

            var backTitle = GameObjectManager.GOManager.GetChildByName(back, "Title").GetComponent<tk2dTextMesh>();
            backTitle.text = Lang.Transl("back").ToUpper();
            backTitle.Commit();

            var change = GameObjectManager.GOManager.GetChildByName(infoSigns, "InfoSignChange");
            infoSignChangeAnimation =
                GameObjectManager.GOManager.GetChildByName(change, "UObjSign").GetComponent<tk2dSpriteAnimator>();
            infoSignChangeAnimation.Play(InputButtonSignController.Instance.GetHorizontalSelectorButton());

            SelectLevelItemTitle =
                GameObjectManager.GOManager.GetChildByName(change, "Title").GetComponent<tk2dTextMesh>();
            // This first text is not uppercased; OnShow rewrites it in upper case each time the
            // screen appears.
            SelectLevelItemTitle.text = Lang.Transl("SELECT LEVEL");
            SelectLevelItemTitle.Commit();

            itemsContainer = GameObjectManager.GOManager.GetChildByName(_clip, "ItemsContainer");

            // Two title pairs exist. The ItemNameContainer pair is kept in fields and changes with
            // the selected skin. The TitleContainer pair is local and is set once to the
            // translated "Skins" heading.
            var ititleContainer = GameObjectManager.GOManager.GetChildByName(itemsContainer, "ItemNameContainer");
            ItemsTitle =
                GameObjectManager.GOManager.GetChildByName(ititleContainer, "ItemsTitle").GetComponent<tk2dTextMesh>();
            ItemsTitleShadow =
                GameObjectManager.GOManager.GetChildByName(ititleContainer, "ItemsTitleShadow")
                    .GetComponent<tk2dTextMesh>();

            var titleContainer = GameObjectManager.GOManager.GetChildByName(itemsContainer, "TitleContainer");
            var itemsTitle =
                GameObjectManager.GOManager.GetChildByName(titleContainer, "ItemsTitle").GetComponent<tk2dTextMesh>();
            var itemsTitleShadow =
                GameObjectManager.GOManager.GetChildByName(titleContainer, "ItemsTitleShadow")
                    .GetComponent<tk2dTextMesh>();


            // The items area stays hidden until SelectItemsMenu activates it.
            itemsContainer.SetActive(false);

            string title = Lang.Transl("Skins").ToUpper();
            itemsTitle.text = title;
            itemsTitle.Commit();
            itemsTitleShadow.text = title;
            itemsTitleShadow.Commit();


            var scoreContainer = GameObjectManager.GOManager.GetChildByName(_clip, "ScoreContainer");
            var scoreTextContainer = GameObjectManager.GOManager.GetChildByName(scoreContainer, "ScoreTextContainer");
            scoreTitle =
                GameObjectManager.GOManager.GetChildByName(scoreTextContainer, "Title").GetComponent<tk2dTextMesh>();
            scoreValue = GameObjectManager.GOManager.GetChildByName(scoreTextContainer, "Value")
                .GetComponent<tk2dTextMesh>();

            scoreTitle.text = Lang.Transl("score").ToUpper();
            scoreTitle.Commit();
            // Placeholder values shown until UpdateScoreAndTime is called.
            scoreValue.text = "0";
            scoreValue.Commit();

            var timeTextContainer = GameObjectManager.GOManager.GetChildByName(scoreContainer, "TimeTextContainer");
            timeTitle =
                GameObjectManager.GOManager.GetChildByName(timeTextContainer, "Title").GetComponent<tk2dTextMesh>();
            timeValue =
                GameObjectManager.GOManager.GetChildByName(timeTextContainer, "Value").GetComponent<tk2dTextMesh>();

            timeTitle.text = Lang.Transl("time").ToUpper();
            timeTitle.Commit();
            timeValue.text = "00:00:00";
            timeValue.Commit();

            InitFlyers();
        }

        public void InitFlyers()
        {
        }

        public void UpdateFlyers()
        {
        }

        /// <summary>
        /// Linear search that returns the first flyer whose levelNumber matches, or null when none
        /// does.
        /// </summary>
        public FlyerOnBoard GetFlyerOnBoard(int levelNum)
        {
            var size = flyerList.Count;
            for (var i = 0; i < size; i++)
            {
                if (flyerList[i].levelNumber == levelNum) return flyerList[i];
            }

            return null;
        }

        protected override void DestructChilds()
        {
        }

        public override void OnCompleteShow()
        {
            base.OnCompleteShow();
        }
        

        /// <summary>
        /// The skin title is first set to the translated "select skin" prompt. Polling then starts
        /// through FrameManager, and it must be removed in OnHide, or CheckCurrentItemName keeps
        /// running while the screen is hidden.
        /// </summary>
        protected override void OnShow()
        {
            InitFlyers();
            InitPins();
            UpdateFlyers();
            
            boardLevelsMenu.Show();
            
            SelectLevelItemTitle.text = Lang.Transl("SELECT LEVEL").ToUpper();
            SelectLevelItemTitle.Commit();
            
            string title = Lang.Transl("select skin").ToUpper();
            
            ChangeItemName(title);
            
            FrameManager.FrameCreator.AddNormal(CheckCurrentItemName);
            
        }

        protected override void OnHide()
        {
            itemsContainer.SetActive(false);
            boardItemsMenu.Hide();
            boardLevelsMenu.Hide();
            // Clearing the context stops menu input from reaching either board menu after the
            // screen closes.
            MenuInputManager.Instance.SetMenuContext(null);
            
            FrameManager.FrameCreator.RemoveNormal(CheckCurrentItemName);

            currentItemName = String.Empty;
        }

        /// <summary>
        /// Resumes play: clears the menu input context, hides the pause screen and unpauses the
        /// game controller.
        /// </summary>
        public void Continue()
        {
            MenuInputManager.Instance.SetMenuContext(null);
            
            Gui.GamePauseScrn.Hide();
            GameController.Instance.Paused = false;
        }

        /// <summary>
        /// Runs every frame while the screen is shown. The text meshes are rebuilt only when the
        /// description changes, not on each frame.
        /// </summary>
        public void CheckCurrentItemName()
        {
            string newItemName = boardItemsMenu.GetDescritionFromPlayerType();
            
            if (!currentItemName.Equals(newItemName))
            {
                currentItemName = newItemName;
                ChangeItemName(currentItemName);
            }
            
        }

        /// <summary>
        /// The shadow mesh gets the same text so the two layers stay aligned.
        /// </summary>
        public void ChangeItemName(string name)
        {
            ItemsTitle.text = name;
            ItemsTitle.Commit();
            
            ItemsTitleShadow.text = name;
            ItemsTitleShadow.Commit();
        }

        /// <summary>
        /// Moves from level selection to skin selection. The first active entry is selected both
        /// before and after input is routed to the items menu, and the hint text switches to
        /// "SELECT SKIN".
        /// </summary>
        public void SelectItemsMenu()
        {
            itemsContainer.SetActive(true);
            boardItemsMenu.Show();
            boardItemsMenu.SelectFirstActive();
            MenuInputManager.Instance.SetMenuContext(boardItemsMenu);
            
            boardItemsMenu.SelectFirstActive();
            
            SelectLevelItemTitle.text = Lang.Transl("SELECT SKIN").ToUpper();
            SelectLevelItemTitle.Commit();
        }

        /// <summary>
        /// Example with CurrentLevelNum = 4: pins 1 to 4 are activated. Clipped sprites 2 and 3 are
        /// shown with a full clip rectangle. Clipped sprite 4 starts at zero width and HOTween
        /// animates its ClipRect with an in-out sine ease over 0.3 seconds after a 1 second delay.
        /// Sprites above 4 keep the inactive state set in InitChilds.
        /// </summary>
        private void InitPins()
        {
            int currLevel = SaveGameController.Instance.GetSaveGameData().CurrentLevelNum;
            foreach(int i in pins.Keys)
                if (i <= currLevel) pins[i].SetActive(true);
            foreach (int i in pinsClipped.Keys) {
                if (i > 1 && i < currLevel) {
                    pinsClipped[i].gameObject.SetActive(true);
                    pinsClipped[i].ClipRect = new Rect(0.0f, 0.0f, 1f, 1f);
                }
                if (i > 1 && i == currLevel) {
                    pinsClipped[i].gameObject.SetActive(true);
                    pinsClipped[i].ClipRect = new Rect(0.0f, 0.0f, 0f, 1f);
                    HOTween.To(pinsClipped[i], 0.3f, new TweenParms().Prop("ClipRect", new Rect(0f, 0f, 1f, 1f), true).Ease(EaseType.EaseInOutSine).Delay(1f));

                }
            }
        }

        public void UpdateScoreAndTime(int score, int time)
        {
            scoreValue.text = score.ToString().ToUpper();
            scoreValue.Commit();

            // The time count divided by 60 is treated as seconds. Example with time = 223560:
            // second = 3726, hours = 1, minutes = floor(126 / 60) = 2, seconds = 6, giving
            // "01:02:06".
            double second = time / 60f;
            double hours = Math.Floor(second / 3600);
            double minutes = Math.Floor((second - (hours * 3600)) / 60);
            double seconds = second - (hours * 3600) - (minutes * 60);

            var finalTime = ((int) hours);
            var finalMinutes = ((int) minutes);
            // The casts truncate any fractional seconds left over by the division.
            var finalSeconds = ((int) seconds);

            string timeSec = finalTime.ToString();
            string timeMinutes = finalMinutes.ToString();
            string timeSeconds = finalSeconds.ToString();

            // Only values below 10 are zero-padded, so hours of 100 or more print with three
            // digits.
            if (hours < 10)
            {
                timeSec = "0" + finalTime;
            }

            if (minutes < 10)
            {
                timeMinutes = "0" + finalMinutes;
            }

            if (seconds < 10)
            {
                timeSeconds = "0" + finalSeconds;
            }

            var timeText = timeSec + ":" + timeMinutes + ":" + timeSeconds;

            timeValue.text = timeText.ToUpper();
            timeValue.Commit();
        }


        /// <summary>
        /// Returns the hint to level selection and resets the cached name, so the next
        /// CheckCurrentItemName poll writes the skin title again.
        /// </summary>
        public void DisableItemsContainer()
        {
            itemsContainer.SetActive(false);
            currentItemName = string.Empty;
            
            SelectLevelItemTitle.text = Lang.Transl("SELECT LEVEL").ToUpper();
            SelectLevelItemTitle.Commit();
        }

        /// <summary>
        /// The animators are assigned only in InitChilds, so this returns early if that has not
        /// run. Otherwise it replays each hint with the clip for the current advance, back and
        /// horizontal-selector buttons.
        /// </summary>
        public void PlayCurrentInputSignAnimation()
        {
            if (infoSignSelectAnimation == null || infoSignBackAnimation == null || infoSignChangeAnimation == null)
            {
                return;
            }
            
            infoSignSelectAnimation.Play(InputButtonSignController.Instance.GetAdvanceButton());
            infoSignBackAnimation.Play(InputButtonSignController.Instance.GetBackButton());
            infoSignChangeAnimation.Play(InputButtonSignController.Instance.GetHorizontalSelectorButton());
        }
    }
}
