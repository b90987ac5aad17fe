/*
 * Shows Twitch settings by combining a tk2d pop-up, the "PopUpWindowTwitch" prefab, with a Unity
 * UI canvas named "Canvas" that holds the toggles and input fields. InitChilds finds the text
 * meshes, builds a TwitchConfigMenu and a TwitchEventDurationMenu in the same container, sets the
 * title and help text, then finds and deactivates the canvas. OnShow shows both menus, activates
 * the canvas and loads the saved options into the widgets and TwitchConfigInputField's static
 * fields. It also clears the menu context and turns on mouse control so the widgets take input.
 * OnHide deactivates the canvas, hides both menus and returns input to the options menu.
 */
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.View.Menu;
using App.View.Screens;
using Assets.Scripts.View.Screens;
using static App.View.Gui;
using UnityEngine;
using UnityEngine.UI;



namespace Assets.Scripts.View.Windows
{
    public class TwitchConfigPopUp : ScreenComponent
    {
        tk2dTextMesh titleText;
        tk2dTextMesh titleShadowText;
        tk2dTextMesh messageText;

        TwitchConfigMenu menu = null;
        TwitchEventDurationMenu twitchEventDurationMenu = null;
        /// <summary>
        /// The reference is kept because GameObject.Find only finds active objects, and the canvas
        /// is deactivated right after it is found.
        /// </summary>
        GameObject Canvas;
        
        /// <summary>
        /// Separate help-text mesh found directly under the prefab root, filled by SetHelpTest.
        /// </summary>
        tk2dTextMesh TextMesh;

        public TwitchConfigPopUp()
            : base(string.Empty, 50)
        {

        }

        public override void PreInit()
        {
            SetBundlPrefab("windows", "PopUpWindowTwitch");
        }

        protected override void InitChilds()
        {
            GameObject containerTextMesh = GOManager.GetChildByName(_clip, "MessageContainer");

            GameObject containerTitle = GOManager.GetChildByName(containerTextMesh, "MessageTitleText");
            titleText = GOManager.GetChildByName(containerTitle, "Label").GetComponent<tk2dTextMesh>();
            titleShadowText = GOManager.GetChildByName(containerTitle, "LabelShadow").GetComponent<tk2dTextMesh>();

            GameObject containerMessage = GOManager.GetChildByName(containerTextMesh, "MessageText");
            messageText = GOManager.GetChildByName(containerMessage, "Label").GetComponent<tk2dTextMesh>();

            TextMesh = GOManager.GetChildByName(_clip, "TextMesh").GetComponent<tk2dTextMesh>();

            GameObject containerMenu = GOManager.GetChildByName(_clip, "MenuContainer");
            
            menu = new TwitchConfigMenu();
            menu.Init(0);
            menu.SetParent(containerMenu);
            // Both menus are parented to the same container and are shown and hidden together.
            twitchEventDurationMenu = new TwitchEventDurationMenu();
            twitchEventDurationMenu.Init(0);
            twitchEventDurationMenu.SetParent(containerMenu);


            // Moves the shared menu container 10 units down after both menus are parented.
            GOManager.SetY(containerMenu, containerMenu.transform.position.y - 10f, true);

            SetTitleText();
            SetHelpTest();

            // Find returns null if no active object named "Canvas" exists, so the canvas must be
            // active when InitChilds runs.
            Canvas = GameObject.Find("Canvas");
            // Kept inactive until OnShow so its widgets stay hidden with the pop-up.
            Canvas.SetActive(false);
        }

        protected override void DestructChilds()
        {
        }



        public override void OnCompleteShow()
        {
        }

        protected override void OnShow()
        {
            menu.Show();
            menu.SelectFirstActive();
            Canvas.SetActive(true);
            twitchEventDurationMenu.Show();
            // Reloading on every show overwrites the static fields, so edits that were never saved
            // are discarded when the pop-up reopens.
            this.ReadDataFromGameOptions();
            // With no menu context, keyboard menu navigation is released and the mouse drives the
            // canvas widgets.
            MenuInputManager.Instance.SetMenuContext(null);
            MenuInputManager.Instance.mouseControl = true;


        }

        protected override void OnHide()
        {
            // Reverses OnShow: the canvas goes inactive, both menus hide, and menu input goes to
            // the options menu.
            Canvas.SetActive(false);
            menu.Hide();
            twitchEventDurationMenu.Hide();
            MenuInputManager.Instance.SetMenuContext(TitleScrn.optionsMenu);
        }


        private void SetTitleText()
        {
            string text = Lang.Transl("Twitch config").ToUpper();
            titleText.text = text;
            titleShadowText.text = text;
            titleText.Commit();
            titleShadowText.Commit();
        }

        private void SetMessageText()
        {
            string text = Lang.Transl("Do You Really Want To Quit Game? Current Progress Will Be Lost").ToUpper();
            messageText.text = text;
            messageText.Commit();
        }

        public void HideAndReturnToTitleScreen()
        {
            // OnHide does the restoring, so this only needs to call Hide.
            Hide();

            
        }
       
        public void ReadDataFromGameOptions()
        {
            // Widgets are looked up by name under the canvas on each call.
            Toggle TwitchEnable = GOManager.GetChildByName(Canvas,"EnableTwitch").GetComponent<Toggle>();
            InputField OAuthInputField = GOManager.GetChildByName(Canvas, "OAuthInputField").GetComponent<InputField>();
            InputField NicknameField = GOManager.GetChildByName(Canvas, "NicknameField").GetComponent<InputField>();
            Toggle TwitchChat = GOManager.GetChildByName(Canvas, "EnableTwitchChat").GetComponent<Toggle>();
            

            // Each chained assignment stores the option first in TwitchConfigInputField's static
            // field and then in the widget, so both hold the same value. Setting isOn or text
            // through these properties can raise the widgets' change events.
            TwitchEnable.isOn =  TwitchConfigInputField.TwitchEnable = GameOptionsController.Instance.IsTwitchEnable();
            OAuthInputField.text = TwitchConfigInputField.TwitchOAuth = GameOptionsController.Instance.TwitchOauth;
            NicknameField.text = TwitchConfigInputField.TwitchNickname = GameOptionsController.Instance.TwitchNickName;
            TwitchChat.isOn = TwitchConfigInputField.TwitchChatEnable = GameOptionsController.Instance.IsTwitchChatEnable();
            
            

        }


        public void SetHelpTest()
        {
            // Fills the help-text mesh with the translated, upper-cased "TwitchIntegration" string
            // and commits it.
            TextMesh.text = Lang.Transl("TwitchIntegration").ToUpper();
            TextMesh.Commit();
        }
    }
}
