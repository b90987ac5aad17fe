/*
 * Confirms a language choice in a pop-up built from the "PopUpWindow" prefab of the "windows"
 * bundle, with a ConfirmLanguageMenu placed in the prefab's menu container. InitChilds finds the
 * title, shadow and message text meshes by name, creates and parents the menu, and fills the texts
 * with translated upper-case strings. OnShow then shows the menu and highlights its first active
 * entry. Cancel gives control back to the languages menu and drops its pending choice. Save hides
 * the pop-up, lets the languages menu save, and loads the "MainMenu" scene.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using App.View.Screens;
using static App.View.Gui;
using Assets.Scripts.View.Screens;
using UnityEngine;

namespace Assets.Scripts.View.Windows
{
    // handles to choose language in game options menu
    public class ChangeLanguagePopUp: ScreenComponent
    {
        /// <summary>
        /// The title is drawn twice, as a label and a shadow label, and both always receive the
        /// same string.
        /// </summary>
        tk2dTextMesh titleText;
        tk2dTextMesh titleShadowText;
        tk2dTextMesh messageText;

        /// <summary>
        /// Created in InitChilds; OnShow uses it without a null check, so InitChilds must have run
        /// before the pop-up is shown.
        /// </summary>
        ConfirmLanguageMenu menu = null;
       

        public ChangeLanguagePopUp()
            : base(string.Empty, 80)
        {
            
        }

        public override void PreInit()
        {
            // InitChilds looks up children of this prefab by name, so the prefab must contain
            // MessageContainer, MessageTitleText, MessageText, Label, LabelShadow and
            // MenuContainer.
            SetBundlPrefab("windows", "PopUpWindow");
        }

        protected override void InitChilds()
        {
            // The lookups follow the hierarchy MessageContainer > MessageTitleText >
            // Label/LabelShadow and MessageContainer > MessageText > Label.
            GameObject containerTextMesh = GOManager.GetChildByName(_clip, "MessageContainer");

            GameObject containerTitle = GOManager.GetChildByName(containerTextMesh, "MessageTitleText");
            titleText = GOManager.GetChildByName(containerTitle, "Label").GetComponent<tk2dTextMesh>();
            titleShadowText = GOManager.GetChildByName(containerTitle, "LabelShadow").GetComponent<tk2dTextMesh>();

            GameObject containerMessage = GOManager.GetChildByName(containerTextMesh, "MessageText");
            messageText = GOManager.GetChildByName(containerMessage, "Label").GetComponent<tk2dTextMesh>();


            GameObject containerMenu = GOManager.GetChildByName(_clip, "MenuContainer");

            menu = new ConfirmLanguageMenu();
            menu.Init(0);
            menu.SetParent(containerMenu);


            // Moves the menu container 10 units down after the menu has been parented to it.
            GOManager.SetY(containerMenu, containerMenu.transform.position.y - 10f, true);

            // The texts are set once here, not in OnShow.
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
            // Runs on every show, so the highlight returns to the first active entry each time the
            // pop-up opens.
            menu.Show();
            menu.SelectFirstActive();
        }

        protected override void OnHide()
        {
        }


        public void OnClickCancel()
        {
            // Control goes back to the languages menu first, then its pending save action is reset
            // so the rejected choice is not kept.
            HideAndReturnToLanguageMenuScreen();
            TitleScrn.languagesMenu.ResetSaveAction();
        }

        public void Save()
        {
            Hide();
            // The languages menu does the saving; this pop-up only triggers it.
            TitleScrn.languagesMenu.SaveAction();

            // Loading the scene replaces the current scene's objects, including this pop-up's
            // prefab instance.
            Application.LoadLevel("MainMenu");
        }



        private void SetTitleText()
        {
            // Commit follows each text change so the tk2d mesh is rebuilt with the new string.
            string text = Lang.Transl("language").ToUpper();
            titleText.text = text;
            titleShadowText.text = text;
            titleText.Commit();
            titleShadowText.Commit();
        }

        private void SetMessageText()
        {
            string text = Lang.Transl("confirm selected language").ToUpper();
            messageText.text = text;
            messageText.Commit();
        }

        public void HideAndReturnToLanguageMenuScreen()
        {
            // Order: hide this pop-up, show the languages menu, then route menu input to it.
            Hide();
            TitleScrn.languagesMenu.Show();
            MenuInputManager.Instance.SetMenuContext(TitleScrn.languagesMenu);
        }
    }
}
