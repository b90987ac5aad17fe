using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	/// <summary>
	/// Tells the current background and how many items are placed and selected; shown and hidden
	/// with I. It starts hidden and reads the level each time it is shown.
	/// </summary>
	public class InformationWindow : WindowBase
	{
		private UILabel _text;

		public WindowBase Init(WindowsController.WindowTidE windowtid)
		{
			UIPanel model = NGUITools.AddChild(
				WorkshopController.Instance.UiRoot.gameObject, Resources.Load<GameObject>("Workshop/InformationWindow")).GetComponent<UIPanel>();

			base.Init(model, windowtid);

			this._text = GOManager.GetChildByName(this.DragContent.gameObject, "Text").GetComponent<UILabel>();
			this.UpdateInfo();
			return this;
		}

		public override void ShowInWindow(Action onShow = null)
		{
			this.UpdateInfo();
			base.ShowInWindow(onShow);
		}

		private void UpdateInfo()
		{
			if (this._text == null)
			{
				return;
			}
			List<WorkshopEditItem> items = WorkshopController.GetItemsList();
			this._text.text = "Background: " + WorkshopController.GetCurrentBackTid() +
				"\nItems: " + items.Count +
				"\nSelected: " + items.Count(e => e.GetData().IsSelected);
		}

		public override void Destruct()
		{
			this._text = null;
			base.Destruct();
		}
	}
}
