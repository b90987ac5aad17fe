/*
 * Drives the Construction sub-panel of the tool selector window, which has five tab buttons that
 * all route into ChangeBookmark. ChangeBookmark records the chosen tab and disables that tab's
 * button. It then rebuilds the window's shared scroll grid in a fixed order: reset every item to
 * the cache, add items for the tab, then re-lay out. Only the Walls tab adds items; the other tabs
 * log their name and leave the grid empty. Showing the panel selects Construction. Because the
 * selected tab survives hiding, showing the panel again while Construction is still selected
 * returns early and leaves the grid as it was.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Workshop.LevelManagement;
using Assets.Scripts.Core.GameObjectManager;

namespace Assets.Scripts.Workshop.Windows.ToolsSelectorPanels
{
    public class ConstructionPanel : PanelBase
    {
        /// <summary>
        /// Button handles kept so ApplyButtonsLock can enable or disable each tab.
        /// </summary>
        private ButtonBase _wallsButton;
        private ButtonBase _outdoorButton;
        private ButtonBase _constructionButton;
        private ButtonBase _floorButton;
        private ButtonBase _doorsButton;

        /// <summary>
        /// No is the starting value, so the first real tab request is never skipped by the repeat
        /// check.
        /// </summary>
        enum CurrentbookmarksE
        {
            No,
            Walls,
            Outdoor,
            Construction,
            Floor,
            Door
        }
        private CurrentbookmarksE _currentBookmark = CurrentbookmarksE.No;

        public
        ConstructionPanel(GameObject clip, WindowBase window) : base(clip, window)
        {
            // Each tab is found by its exact child name under the panel's clip, and its click
            // handler is bound here.
            _wallsButton =  AddButton(GOManager.GetChildByName(Clip.gameObject, "Walls").GetComponent<UIButton>(), WallsButtonClick);
            _outdoorButton =  AddButton(GOManager.GetChildByName(Clip.gameObject, "Outdoor").GetComponent<UIButton>(), OutdoorButtonClick);
            _constructionButton =  AddButton(GOManager.GetChildByName(Clip.gameObject, "Construction").GetComponent<UIButton>(), ConstructionButtonClick);
            _floorButton =  AddButton(GOManager.GetChildByName(Clip.gameObject, "Floor").GetComponent<UIButton>(), FloorButtonClick);
            _doorsButton =  AddButton(GOManager.GetChildByName(Clip.gameObject, "Doors").GetComponent<UIButton>(), DoorsButtonClick);

        }

        private void ChangeBookmark(CurrentbookmarksE bookmark)
        {
            // Re-selecting the active tab does nothing, so the grid is not cleared and rebuilt for
            // no change.
            if (_currentBookmark == bookmark)
            {
                return;
            }

            _currentBookmark = bookmark;

            ApplyButtonsLock(bookmark);
            // Moves every loaded item into the hidden cache and empties the active list, so each
            // tab starts from an empty grid.
            WindowsController.Instance.ToolSelectorWindow.ResetItems();

           

            // Walls puts every loaded item into the grid and into the active list, so the search
            // filter then works over all of them.
            if (_currentBookmark == CurrentbookmarksE.Walls)
            {
                WindowsController.Instance.ToolSelectorWindow.GetAllItemsList().ForEach(e =>
                {
                    WindowsController.Instance.ToolSelectorWindow.AddItemToScrollGrid(e);
                });
            }
            else if (_currentBookmark == CurrentbookmarksE.Outdoor)
            {
                Debug.Log("Outdoor");
            }
            else if (_currentBookmark == CurrentbookmarksE.Construction)
            {
                Debug.Log("Construction");
            }
            else if (_currentBookmark == CurrentbookmarksE.Floor)
            {
                Debug.Log("Floor");
            }
            else if (_currentBookmark == CurrentbookmarksE.Door)
            {
                Debug.Log("Door");
            }

            // Re-lays out the grid and scroll view after its children changed.
            WindowsController.Instance.ToolSelectorWindow.ApplyItems();

        }

        public override void ShowPanel()
        {
            base.ShowPanel();
            // Must run after base.ShowPanel so the tab is applied to a visible panel.
            ChangeBookmark(CurrentbookmarksE.Construction);
        }


        /// <summary>
        /// Exactly one button is disabled for a real tab. For example, Floor disables only
        /// _floorButton and leaves the other four enabled; No enables all five.
        /// </summary>
        private void ApplyButtonsLock(CurrentbookmarksE bookmark)
        {
            _outdoorButton.GetButtonComp().isEnabled = (bookmark != CurrentbookmarksE.Outdoor);
            _wallsButton.GetButtonComp().isEnabled = (bookmark != CurrentbookmarksE.Walls);
            _constructionButton.GetButtonComp().isEnabled = (bookmark != CurrentbookmarksE.Construction);
            _floorButton.GetButtonComp().isEnabled = (bookmark != CurrentbookmarksE.Floor);
            _doorsButton.GetButtonComp().isEnabled = (bookmark != CurrentbookmarksE.Door);

        }

        private void WallsButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Walls);
        }

        private void OutdoorButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Outdoor);
        }

        private void ConstructionButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Construction);
        }

        private void FloorButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Floor);
        }

        private void DoorsButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Door);
        }

        public override void Destruct()
        {
            base.Destruct();
        }

    }

}
