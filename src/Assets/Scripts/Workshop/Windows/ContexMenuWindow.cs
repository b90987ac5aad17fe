using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	/// <summary>
	/// The right-click menu of the placed items: flips them and moves them in depth. It acts on
	/// the items it was last shown for.
	/// </summary>
	public class ContexMenuWindow : WindowBase
	{
		private ButtonBase _flipButton;

		private ButtonBase _depthUpButton;

		private ButtonBase _depthDownButton;

		private UILabel _depthLabel;

		private List<WorkshopEditItem> _items = new List<WorkshopEditItem>();

		public WindowBase Init(WindowsController.WindowTidE windowtid)
		{
			UIPanel model = NGUITools.AddChild(
				WorkshopController.Instance.UiRoot.gameObject, Resources.Load<GameObject>("Workshop/ContexMenuWindow")).GetComponent<UIPanel>();

			base.Init(model, windowtid);

			this._flipButton = this.AddButton(GOManager.GetChildByName(this.DragContent.gameObject, "FlipButton").GetComponent<UIButton>(), this.FlipButtonClick);
			this._depthUpButton = this.AddButton(GOManager.GetChildByName(this.DragContent.gameObject, "DepthUpButton").GetComponent<UIButton>(), this.DepthUpButtonClick);
			this._depthDownButton = this.AddButton(GOManager.GetChildByName(this.DragContent.gameObject, "DepthDownButton").GetComponent<UIButton>(), this.DepthDownButtonClick);
			this._depthLabel = GOManager.GetChildByName(this.DragContent.gameObject, "DepthLabel").GetComponent<UILabel>();
			return this;
		}

		/// <summary>
		/// pos is a world point (the mouse); the menu opens there.
		/// </summary>
		public void UpdateAndShow(Vector2 pos, List<WorkshopEditItem> items)
		{
			this._items = items ?? new List<WorkshopEditItem>();

			Transform space = this.DragContent.transform.parent;
			Vector3 local = space != null ? space.InverseTransformPoint(new Vector3(pos.x, pos.y, 0f)) : new Vector3(pos.x, pos.y, 0f);
			this.SetPosition(new Vector3(local.x, local.y, this.DragContent.transform.localPosition.z));

			this.UpdateDepthLabel();
			if (this.GetViewPhase() != WindowBase.ShowPhaseE.Showed)
			{
				this.ShowInWindow();
			}
		}

		private void UpdateDepthLabel()
		{
			if (this._depthLabel == null)
			{
				return;
			}
			this._depthLabel.text = this._items.Count > 0 && this._items[0].Clip != null ? "Depth: " + this._items[0].GetDepth() : string.Empty;
		}

		private void FlipButtonClick()
		{
			this._items.ForEach(e => { if (e.Clip != null) e.FlipItem(); });
		}

		private void DepthUpButtonClick()
		{
			this._items.ForEach(e => { if (e.Clip != null) e.ChangeDepth(1); });
			this.UpdateDepthLabel();
		}

		private void DepthDownButtonClick()
		{
			this._items.ForEach(e => { if (e.Clip != null) e.ChangeDepth(-1); });
			this.UpdateDepthLabel();
		}

		public override void Destruct()
		{
			this._items = new List<WorkshopEditItem>();
			this._depthLabel = null;
			base.Destruct();
		}
	}
}
