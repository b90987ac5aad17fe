/*
 * Shows a quit confirmation on the title screen, with a title, a message and a TitleScreenQuitMenu
 * in a red window. PreInit picks the prefab. InitChilds then finds the labels by child name under
 * the clip, builds the menu under MenuContainer and fills in the translated texts. OnShow shows
 * the menu. HideAndReturnToTitleScreen hides the window and gives input back to the title screen
 * menu. The label fields and the menu stay null until InitChilds has run.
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
    // pop up window for quit menu in Title Screen
    public class TitleScreenQuitPopUp: ScreenComponent
    {
        /// <summary>
        /// The title and its shadow always get the same text, and SetTitleText sets them together.
        /// </summary>
        tk2dTextMesh titleText;
        tk2dTextMesh titleShadowText;
        tk2dTextMesh messageText;
        /// <summary>
        /// Created in InitChilds, so OnShow needs InitChilds to have run first.
        /// </summary>
        TitleScreenQuitMenu menu;

        public TitleScreenQuitPopUp()
            : base(string.Empty, 50)
        {
            
        }

        public override void PreInit()
        {
            // Uses the red window prefab, while the other pop-ups use PopUpWindow.
            SetBundlPrefab("windows", "PopUpWindowRed");
        }

        protected override void InitChilds()
        {
            GameObject containerTextMesh = GOManager.GetChildByName(_clip, "MessageContainer");

            GameObject containerTitle = GOManager.GetChildByName(containerTextMesh, "MessageTitleText");
            // Each Label child must carry a tk2dTextMesh, because SetTitleText and SetMessageText
            // use these fields without null checks.
            titleText = GOManager.GetChildByName(containerTitle, "Label").GetComponent<tk2dTextMesh>();
            titleShadowText = GOManager.GetChildByName(containerTitle, "LabelShadow").GetComponent<tk2dTextMesh>();

            GameObject containerMessage = GOManager.GetChildByName(containerTextMesh, "MessageText");
            messageText = GOManager.GetChildByName(containerMessage, "Label").GetComponent<tk2dTextMesh>();


            GameObject containerMenu = GOManager.GetChildByName(_clip, "MenuContainer");

            menu = new TitleScreenQuitMenu();
            menu.Init(0);
            menu.SetParent(containerMenu);


            // Moves the menu container, and the menu parented to it, 10 units lower.
            GOManager.SetY(containerMenu, containerMenu.transform.position.y - 10f, true);

            // The texts are translated only here, so they keep the language that was active at
            // init.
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
            // Selection restarts at the first active entry every time the pop-up is shown.
            menu.Show();
            menu.SelectFirstActive();
        }

        protected override void OnHide()
        {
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
            // The key is uppercased after translation, so the text is shown in capitals whatever
            // case the translation uses.
            string text = Lang.Transl("Do You Really Want To Quit Game? Current Progress Will Be Lost").ToUpper();
            messageText.text = text;
            messageText.Commit();
            
        }

        /// <summary>
        /// Input returns to the title screen menu, and no screen is reshown.
        /// </summary>
        public void HideAndReturnToTitleScreen()
        {
            Hide();
            MenuInputManager.Instance.SetMenuContext(TitleScrn.titleScreenMenu);
        }


    }
}
