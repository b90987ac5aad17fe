/*
 * Confirms overwriting the current save before a new game starts, using the shared "PopUpWindow"
 * prefab with a StartNewGameMenu in its menu container. InitChilds finds the title, shadow and
 * message text meshes by name, builds and parents the menu, shifts its container and sets
 * translated upper-case texts. OnShow shows the menu and highlights its first active entry. Cancel
 * hides the pop-up and returns input to the title screen menu. Confirming hides the pop-up and
 * hands off to GameStartController, which creates the save and starts the game.
 */
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using App.View.Screens;
using static App.View.Gui;
using UnityEngine;

namespace Assets.Scripts.View.Windows
{
    // handles menu to rewrite save data and starts new title
    public class RewriteSaveGamePopUp: ScreenComponent
    {
        tk2dTextMesh titleText;
        tk2dTextMesh titleShadowText;
        tk2dTextMesh messageText;

        /// <summary>
        /// Set in InitChilds and used without a null check in OnShow.
        /// </summary>
        StartNewGameMenu menu = null;


        public RewriteSaveGamePopUp()
            : base(string.Empty, 80)
        {

        }

        public override void PreInit()
        {
            SetBundlPrefab("windows", "PopUpWindow");
        }

        protected override void InitChilds()
        {
            // The prefab must contain MessageContainer > MessageTitleText > Label/LabelShadow,
            // MessageContainer > MessageText > Label and MenuContainer.
            GameObject containerTextMesh = GOManager.GetChildByName(_clip, "MessageContainer");

            GameObject containerTitle = GOManager.GetChildByName(containerTextMesh, "MessageTitleText");
            titleText = GOManager.GetChildByName(containerTitle, "Label").GetComponent<tk2dTextMesh>();
            titleShadowText = GOManager.GetChildByName(containerTitle, "LabelShadow").GetComponent<tk2dTextMesh>();

            GameObject containerMessage = GOManager.GetChildByName(containerTextMesh, "MessageText");
            messageText = GOManager.GetChildByName(containerMessage, "Label").GetComponent<tk2dTextMesh>();


            GameObject containerMenu = GOManager.GetChildByName(_clip, "MenuContainer");

            menu = new StartNewGameMenu();
            menu.Init(0);
            menu.SetParent(containerMenu);


            // Moves the menu container 10 units down after the menu is parented to it.
            GOManager.SetY(containerMenu, containerMenu.transform.position.y - 10f, true);

            SetTitleText();
            SetMessageText();
        }

        protected override void DestructChilds()
        {
        }



        public override void OnCompleteShow()
        {
        }

        protected override void OnShow()
        {
            // Runs on every show, so the highlight returns to the first active entry.
            menu.Show();
            menu.SelectFirstActive();
        }

        protected override void OnHide()
        {
        }


        public void OnClickCancel()
        {
            HideAndReturnToTitleScreen();
        }

        public void OnClickRewriteSaveGameDataAndStartNewGame()
        {
            // The pop-up is hidden before the save is rewritten and the new game starts.
            Hide();
            GameStartController.Instance.CreateSaveGameAndStartNewGame();
        }

        private void SetTitleText()
        {
            // Title and shadow share one translated, upper-cased string; Commit rebuilds each
            // mesh.
            string text = Lang.Transl("Start new game").ToUpper();
            titleText.text = text;
            titleShadowText.text = text;
            titleText.Commit();
            titleShadowText.Commit();
        }

        private void SetMessageText()
        {
            string text = Lang.Transl("YOU WILL LOSE YOUR CURRENT PROGRESS, ARE YOU SURE?").ToUpper();
            messageText.text = text;
            messageText.Commit();
            
        }

        public void HideAndReturnToTitleScreen()
        {
            Hide();
            // Only input is routed back to the title screen menu; that menu is not shown again
            // here, unlike the language pop-up's return path.
            MenuInputManager.Instance.SetMenuContext(TitleScrn.titleScreenMenu);
        }


    }
}
