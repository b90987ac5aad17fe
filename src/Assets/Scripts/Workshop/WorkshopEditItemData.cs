/*
 * Per-item state for a workshop edit item: its type, links to the scene object behind it, a drag
 * offset and three flags. Each flag setter ignores a write of the current value and otherwise
 * raises ColorImpulse so the owner recolours. A real drag change also refreshes spawner info on
 * the target and usable-object links.
 */
namespace Assets.Scripts.Workshop
{
	public class WorkshopEditItemData
	{
		public Assets.Scripts.SceneObjects.UObjectBase UobjRef;

		public Assets.Scripts.Npc.TargetMono TargetMonoRef;

		public Assets.Scripts.Controllers.Npc.SpawnerNpc NpcSpawnerRef;

		public ScrollItemBase ParentItem;

		public ScrollItemBase.ItemTypeE ItemType;

		public bool ColorImpulse;

		private bool _isHovered;

		private bool _isSelected;

		private bool _isdragged;

		public UnityEngine.Vector2 DragOffset = default(UnityEngine.Vector2);

		public bool IsHovered
		{
			get
			{
				return this._isHovered;
			}
			set
			{
				if (this._isHovered == value)
				{
					return;
				}
				this._isHovered = value;
				this.ColorImpulse = true;
			}
		}

		public bool IsSelected
		{
			get
			{
				return this._isSelected;
			}
			set
			{
				if (this._isSelected == value)
				{
					return;
				}
				this._isSelected = value;
				this.ColorImpulse = true;
			}
		}

		public bool IsDragged
		{
			get
			{
				return this._isdragged;
			}
			set
			{
				if (this._isdragged == value)
				{
					return;
				}
				this._isdragged = value;
				this.ColorImpulse = true;
				// NpcSpawnerRef is not refreshed here; only TargetMonoRef and UobjRef are, each
				// when non-null.
				this.UpdateSpawnerData();
			}
		}

		public WorkshopEditItemData()
		{
		}

		private void UpdateSpawnerData()
		{
			if (this.TargetMonoRef != null)
			{
				this.TargetMonoRef.UpdateSpawnerInfo();
			}
			if (this.UobjRef != null)
			{
				this.UobjRef.UpdateSpawnerInfo();
			}
		}
	}
}
