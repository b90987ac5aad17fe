/*
 * Tool-selector panel with three tab buttons, Cars, Explodes and Hidebody, that switch which tab
 * is current. The constructor finds each button as a named child of the panel's clip and wires it
 * through the base AddButton to a click handler. Every handler and ShowPanel lead into
 * ChangeBookmark, which wraps each real tab change in ResetItems and ApplyItems on the
 * controller's ToolSelectorWindow.
 */
using Assets.Scripts.Core.GameObjectManager;
using System;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows.ToolsSelectorPanels
{
	public class TrapsPanel : PanelBase
	{
		private enum CurrentbookmarksE
		{
			No,
			Cars,
			Explodes,
			Hidebody
		}

		private ButtonBase _cars;

		private ButtonBase _explodes;

		private ButtonBase _hideBody;

		/// <summary>
		/// Starts at No, the enum default, so the first switch to any tab is never skipped.
		/// </summary>
		private TrapsPanel.CurrentbookmarksE _currentBookmark;

		public TrapsPanel(GameObject clip, WindowBase window) : base(clip, window)
		{
			this._cars = base.AddButton(GOManager.GetChildByName(base.Clip.gameObject, "Cars").GetComponent<UIButton>(), new Action(this.CarsButtonClick));
			this._explodes = base.AddButton(GOManager.GetChildByName(base.Clip.gameObject, "Explodes").GetComponent<UIButton>(), new Action(this.ExplodesButtonClick));
			this._hideBody = base.AddButton(GOManager.GetChildByName(base.Clip.gameObject, "Hidebody").GetComponent<UIButton>(), new Action(this.HideBodyButtonClick));
		}

		private void ChangeBookmark(TrapsPanel.CurrentbookmarksE bookmark)
		{
			// Picking the current tab again does nothing, so ResetItems and ApplyItems run only on
			// a real change; for example, ShowPanel while Cars is already current leaves the items
			// untouched.
			if (this._currentBookmark == bookmark)
			{
				return;
			}
			this._currentBookmark = bookmark;
			WindowsController.Instance.ToolSelectorWindow.ResetItems();
			if (this._currentBookmark == TrapsPanel.CurrentbookmarksE.Cars)
			{
				Debug.Log("Cars");
			}
			else if (this._currentBookmark == TrapsPanel.CurrentbookmarksE.Explodes)
			{
				Debug.Log("Explodes");
			}
			else if (this._currentBookmark == TrapsPanel.CurrentbookmarksE.Hidebody)
			{
				Debug.Log("Hidebody");
			}
			WindowsController.Instance.ToolSelectorWindow.ApplyItems();
		}

		public override void ShowPanel()
		{
			base.ShowPanel();
			this.ChangeBookmark(TrapsPanel.CurrentbookmarksE.Cars);
		}

		private void CarsButtonClick()
		{
			this.ChangeBookmark(TrapsPanel.CurrentbookmarksE.Cars);
		}

		private void ExplodesButtonClick()
		{
			this.ChangeBookmark(TrapsPanel.CurrentbookmarksE.Explodes);
		}

		private void HideBodyButtonClick()
		{
			this.ChangeBookmark(TrapsPanel.CurrentbookmarksE.Hidebody);
		}

		public override void Destruct()
		{
			base.Destruct();
		}
	}
}
