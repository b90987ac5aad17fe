/*
 * Asks the player whether to quit a running game, using the shared "PopUpWindow" prefab with a
 * GamePauseQuitMenu placed in its menu container. InitChilds finds the text meshes by name, builds
 * the menu and sets translated upper-case title and message. OnShow shows the menu and highlights
 * its first active entry. Cancel returns input to the pause menu. QuitMainMenu closes this pop-up,
 * the pause screen and the game screen, then asks GameController to leave the level. QuitDesktop
 * ends the application.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using Assets.Scripts.View.Screens;
using App.View.Screens;
using static App.View.Gui;
using UnityEngine;


namespace Assets.Scripts.View.Windows
{
    public class GamePauseQuitPopUp: ScreenComponent
    {
        tk2dTextMesh titleText;
        tk2dTextMesh titleShadowText;
        tk2dTextMesh messageText;
        /// <summary>
        /// Created in InitChilds and dereferenced in OnShow and Cancel, so it needs InitChilds to
        /// run first.
        /// </summary>
        GamePauseQuitMenu menu;

        public GamePauseQuitPopUp()
            : base(string.Empty, 50)
        {
            
        }

        public override void PreInit()
        {
            SetBundlPrefab("windows", "PopUpWindow");
        }

        protected override void InitChilds()
        {
            // Lookups follow MessageContainer > MessageTitleText > Label/LabelShadow and
            // MessageContainer > MessageText > Label in the prefab.
            GameObject containerTextMesh = GOManager.GetChildByName(_clip, "MessageContainer");

            GameObject containerTitle = GOManager.GetChildByName(containerTextMesh, "MessageTitleText");
            titleText = GOManager.GetChildByName(containerTitle, "Label").GetComponent<tk2dTextMesh>();
            titleShadowText = GOManager.GetChildByName(containerTitle, "LabelShadow").GetComponent<tk2dTextMesh>();

            GameObject containerMessage = GOManager.GetChildByName(containerTextMesh, "MessageText");
            messageText = GOManager.GetChildByName(containerMessage, "Label").GetComponent<tk2dTextMesh>();


            GameObject containerMenu = GOManager.GetChildByName(_clip, "MenuContainer");

            menu = new GamePauseQuitMenu();
            menu.Init(0);
            // This menu's container keeps its prefab position; it is not shifted down here.
            menu.SetParent(containerMenu);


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
            // Each show highlights the first active entry again.
            menu.Show();
            menu.SelectFirstActive();
        }

        protected override void OnHide() {}

        /// <summary>
        /// OnHide is empty, so the menu is hidden explicitly here before the pop-up itself.
        /// </summary>
        public void Cancel()
        {
            menu.Hide();
            Hide();
            // Hands keyboard or controller menu input back to the pause screen's menu.
            MenuInputManager.Instance.SetMenuContext(GamePauseScrn.gamePauseMenu);
            
        }

        public void QuitMainMenu(){
            // All three screens are hidden before QuitLevel is asked to go to "MainMenu" with the
            // OpenTitleMenu action.
            Hide();
            GamePauseScrn.Hide();
            GameScrn.Hide();

            GameController.Instance.QuitLevel(AppLoaderMainMenu.AppLoaderAction.OpenTitleMenu, "MainMenu");
        }

        public void QuitDesktop()
        {
            // Application.Quit closes a built player; in the Unity editor it does nothing.
            UnityEngine.Application.Quit();
        }

        private void SetTitleText()
        {
            string text = Lang.Transl("Quit game").ToUpper();
            titleText.text = text;
            titleShadowText.text = text;
            titleText.Commit();
            titleShadowText.Commit();
        }

        private void SetMessageText()
        {
            // ToString on a string returns the same string; the upper-casing happens on the next
            // line.
            string text =  Lang.Transl("DO YOU REALLY WANT TO QUIT GAME? CURRENT PROGRESS WILL BE LOST").ToString();
            messageText.text = text.ToUpper();
            messageText.Commit();
        }
    }
}
