/*
 * Passes every text change from the search input on its clip to the window's ApplyFilter, which
 * hides or shows the current items by name prefix.
 */
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows.ToolsSelectorPanels
{
    public class SearchFilterPanel : PanelBase
    {
        private UIInput _inpputLabel;

        public
        SearchFilterPanel(GameObject clip, WindowBase window) : base(clip, window)
        {
            // The clip object itself must carry the UIInput component.
            _inpputLabel = Clip.GetComponent<UIInput>();
            EventDelegate.Add(_inpputLabel.onChange, OnchangeText);
        }

        private void OnchangeText()
        {
            // The whole current text is sent each time, so the filter is recomputed from scratch
            // on every keystroke.
            WindowsController.Instance.ToolSelectorWindow.ApplyFilter(_inpputLabel.value);
        }

        public override void Destruct()
        {
            base.Destruct();
            _inpputLabel = null;
        }

    }

}
