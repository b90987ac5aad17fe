using App.View.Interface;
using App.Core.ButtonsManager;
using static App.View.Gui;
using Assets.Scripts.Controllers.Game;

namespace Assets.Scripts.View.Menu
{
    /// <summary>
    /// Win screen with a single continue button. Like the splash skip button it stays hidden and
    /// unselectable: the screen's own sign tells which input continues, and the confirm input
    /// reaches it as the forward button.
    /// </summary>
    public class WinScreenMenu : MenuContext
    {
        public WinScreenMenu()
        {
        }

        public override void PreInit()
        {
            SetBundlPrefab("menu", "WinScreenMenu");
        }

        protected override void OnShow()
        {
            MenuInputManager.Instance.SetMenuContext(this);
        }

        protected override void CreateButtons()
        {
            GestureButton continueButton = new GestureButton(_menuButtonsGO[0], OnClickContinue);
            _menuButtons.Add(continueButton);
            continueButton.Visible = false;
            continueButton.SetVisible(false);
            _forvardButton = continueButton;
            buttonsCreated = true;
        }

        /// <summary>
        /// The menu leaves input first, so a second press cannot continue twice.
        /// </summary>
        private void OnClickContinue()
        {
            Hide();
            MenuInputManager.Instance.SetMenuContext(null);
            if (WinScrn.OnContinue != null)
            {
                WinScrn.OnContinue();
            }
        }
    }
}
