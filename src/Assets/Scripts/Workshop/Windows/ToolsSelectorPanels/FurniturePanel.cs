/*
 * Drives the Furniture sub-panel with five tabs and defaults to All when shown. Each tab change
 * clears the window's scroll grid to the cache and re-lays it out without adding items, so the
 * grid stays empty here. Unlike ConstructionPanel, it does not disable the selected tab's button.
 * The window opens on this panel after Init.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows.ToolsSelectorPanels
{
    public class FurniturePanel : PanelBase
    {
        private ButtonBase _allButton;
        private ButtonBase _backyardButton;
        private ButtonBase _chillzoneButton;
        private ButtonBase _barButton;
        private ButtonBase _dancefloorButton;

        /// <summary>
        /// No is the initial state, so the first ChangeBookmark with any real tab always runs.
        /// </summary>
        enum CurrentbookmarksE
        {
            No,
            All,
            Backyard,
            Chillzone,
            Bar,
            Dancefloor
        }
        private CurrentbookmarksE _currentBookmark = CurrentbookmarksE.No;

        public
        FurniturePanel(GameObject clip, WindowBase window) : base(clip, window)
        {
            // Tab buttons are looked up by their exact child names under this panel's clip.
            _allButton = AddButton(GOManager.GetChildByName(Clip.gameObject, "All").GetComponent<UIButton>(), AllButtonClick);
            _backyardButton = AddButton(GOManager.GetChildByName(Clip.gameObject, "Backyard").GetComponent<UIButton>(), BackyardButtonClick);
            _chillzoneButton = AddButton(GOManager.GetChildByName(Clip.gameObject, "Chillzone").GetComponent<UIButton>(), ChillzoneButtonClick);
            _barButton = AddButton(GOManager.GetChildByName(Clip.gameObject, "Bar").GetComponent<UIButton>(), BarButtonClick);
            _dancefloorButton = AddButton(GOManager.GetChildByName(Clip.gameObject, "Dancefloor").GetComponent<UIButton>(), DancefloorButtonClick);
        }

        private void ChangeBookmark(CurrentbookmarksE bookmark)
        {
            // Selecting the current tab again skips the reset and re-layout.
            if (_currentBookmark == bookmark)
            {
                return;
            }

            _currentBookmark = bookmark;

            // Moves all items to the cache and clears the active list, which also leaves the
            // search filter nothing to act on.
            WindowsController.Instance.ToolSelectorWindow.ResetItems();

            // Each branch only logs the tab name; no items are added to the grid.
            if (_currentBookmark == CurrentbookmarksE.All)
            {
                Debug.Log("All");
            }
            else if (_currentBookmark == CurrentbookmarksE.Backyard)
            {
                Debug.Log("Backyard");
            }
            else if (_currentBookmark == CurrentbookmarksE.Chillzone)
            {
                Debug.Log("Chillzone");
            }
            else if (_currentBookmark == CurrentbookmarksE.Bar)
            {
                Debug.Log("Bar");
            }
            else if (_currentBookmark == CurrentbookmarksE.Dancefloor)
            {
                Debug.Log("Dancefloor");
            }

            // Called even with nothing added, so the grid and scroll view are reset to their start
            // position.
            WindowsController.Instance.ToolSelectorWindow.ApplyItems();

        }

        public override void ShowPanel()
        {
            base.ShowPanel();
            // Because the tab is remembered across hides, re-showing while All is selected does
            // not rebuild the grid.
            ChangeBookmark(CurrentbookmarksE.All);
        }


        private void AllButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.All);
        }

        private void BackyardButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Backyard);
        }

        private void ChillzoneButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Chillzone);
        }

        private void BarButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Bar);
        }

        private void DancefloorButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Dancefloor);
        }
        public override void Destruct()
        {
            base.Destruct();
        }
    }
}
