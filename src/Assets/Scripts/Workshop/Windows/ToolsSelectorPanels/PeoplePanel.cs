/*
 * Drives the People sub-panel with three tabs (Special, Crowd, Nodes) and defaults to Crowd when
 * shown. Each tab change empties the window's scroll grid to the cache and re-lays it out. No
 * items are added and no buttons are locked.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows.ToolsSelectorPanels
{
    public class PeoplePanel : PanelBase
    {
        private ButtonBase _special;
        private ButtonBase _crowd;
        private ButtonBase _nodes;

        enum CurrentbookmarksE
        {
            No,
            Special,
            Crowd,
            Nodes
        }
        /// <summary>
        /// Starts at No so that the first Crowd selection from ShowPanel is not skipped.
        /// </summary>
        private CurrentbookmarksE _currentBookmark = CurrentbookmarksE.No;

        public
        PeoplePanel(GameObject clip, WindowBase window) : base(clip, window)
        {
            // Each tab button is found by its exact child name and wired to its handler.
            _special = AddButton(GOManager.GetChildByName(Clip.gameObject, "Special").GetComponent<UIButton>(), SpecialButtonClick);
            _crowd = AddButton(GOManager.GetChildByName(Clip.gameObject, "Crowd").GetComponent<UIButton>(), CrowdButtonClick);
            _nodes = AddButton(GOManager.GetChildByName(Clip.gameObject, "Nodes").GetComponent<UIButton>(), NodesButtonClick);
        }

        private void ChangeBookmark(CurrentbookmarksE bookmark)
        {
            // A repeated tab click returns before touching the window's grid.
            if (_currentBookmark == bookmark)
            {
                return;
            }

            _currentBookmark = bookmark;

            // Resets all items into the cache; the branches below only log.
            WindowsController.Instance.ToolSelectorWindow.ResetItems();

            if (_currentBookmark == CurrentbookmarksE.Special)
            {
                Debug.Log("Special");
            }
            else if (_currentBookmark == CurrentbookmarksE.Crowd)
            {
                Debug.Log("Crowd");
            }
            else if (_currentBookmark == CurrentbookmarksE.Nodes)
            {
                Debug.Log("Nodes");
            }

            WindowsController.Instance.ToolSelectorWindow.ApplyItems();

        }

        public override void ShowPanel()
        {
            base.ShowPanel();
            // Crowd is the default tab; a tab still selected from an earlier showing makes this
            // call a no-op.
            ChangeBookmark(CurrentbookmarksE.Crowd);
        }


        private void SpecialButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Special);
        }

        private void CrowdButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Crowd);
        }

        private void NodesButtonClick()
        {
            ChangeBookmark(CurrentbookmarksE.Nodes);
        }
        public override void Destruct()
        {
            base.Destruct();
        }
    }
}
