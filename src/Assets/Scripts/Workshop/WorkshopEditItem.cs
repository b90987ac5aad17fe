/*
 * Wraps one placed workshop object: its GameObject clip plus a WorkshopEditItemData holding its
 * type, its links to the scene object behind it, and its hover, select and drag flags. The flag
 * setters write to the data and then recolour the linked object. Dragging moves the clip by a
 * stored grab offset. Flip and depth changes reach only decoration and usable-object items,
 * through their UobjRef. Destruct releases every link and the clip.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using System;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
	public class WorkshopEditItem
	{
		public GameObject Clip;

		private WorkshopEditItemData _data = new WorkshopEditItemData();

		public WorkshopEditItem(GameObject clip, ScrollItemBase parentItem)
		{
			this._data.ParentItem = parentItem;
			// ParentItem is set before Init, so it is already in the data when
			// WorkshopSceneItemController.UpdateScrollItemToType receives this item.
			this.Init(clip);
		}

		public WorkshopEditItemData GetData()
		{
			return this._data;
		}

		private void Init(GameObject clip)
		{
			this.Clip = clip;
			WorkshopSceneItemController.UpdateScrollItemToType(this);
		}

		public GameObject GetRendererObject()
		{
			// Lookup order is the clip's own renderer, then the node or NPC spawner link for those
			// types, then a child named Normal that has a renderer, and otherwise null.
			if (this.Clip == null)
			{
				return null;
			}
			if (this.Clip.renderer != null)
			{
				return this.Clip;
			}
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.NodeItem)
			{
				return this._data.TargetMonoRef.GetRendererObject();
			}
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem)
			{
				return this._data.NpcSpawnerRef.GetRendererObject();
			}
			GameObject childByName = GOManager.GetChildByName(this.Clip, "Normal");
			if (childByName != null && childByName.renderer != null)
			{
				return childByName;
			}
			return null;
		}

		public Vector2 GetPosition()
		{
			return this.Clip.transform.position;
		}

		public void ResetToDefault()
		{
			// The flags are set on the data directly, without CheckColorImpulse, so no colour is
			// applied here.
			this._data.IsHovered = false;
			this._data.IsDragged = false;
			this._data.IsSelected = false;
		}

		public void FlipItem()
		{
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.DecorationsItem || this._data.ItemType == ScrollItemBase.ItemTypeE.UsableObjectItem)
			{
				this._data.UobjRef.FlipX();
				this._data.UobjRef.UpdateSpawnerInfo();
			}
		}

		public void SetOffsetPos(Vector2 offsetPoint)
		{
			// Stores how far the grab point lies from the item's position; an item at (5, 3)
			// grabbed at (6, 4) gets an offset of (1, 1).
			this._data.DragOffset = new Vector2(offsetPoint.x - this.GetPosition().x, offsetPoint.y - this.GetPosition().y);
		}

		public void SetHovered(bool state)
		{
			this._data.IsHovered = state;
			this.CheckColorImpulse();
		}

		public void SetSelected(bool state)
		{
			this._data.IsSelected = state;
			this.CheckColorImpulse();
		}

		public void SetDragged(bool state)
		{
			this._data.IsDragged = state;
			this.CheckColorImpulse();
		}

		private void CheckColorImpulse()
		{
			// ColorImpulse is raised by the data setters only when a flag really changes, so
			// without such a change no colour is applied.
			if (!this._data.ColorImpulse)
			{
				return;
			}
			Color color;
			// Hover wins over selection and dragging, so a hovered, selected item shows cyan;
			// white means no flag is set.
			if (this._data.IsHovered)
			{
				color = Color.cyan;
			}
			else if (this._data.IsSelected)
			{
				color = Color.green;
			}
			else if (this._data.IsDragged)
			{
				color = Color.green;
			}
			else
			{
				color = Color.white;
			}
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.UsableObjectItem || this._data.ItemType == ScrollItemBase.ItemTypeE.DecorationsItem)
			{
				this._data.UobjRef.SetFaceColor(color);
			}
			else if (this._data.ItemType == ScrollItemBase.ItemTypeE.NodeItem)
			{
				this._data.TargetMonoRef.SetColor(color);
			}
			else if (this._data.ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem)
			{
				this._data.NpcSpawnerRef.SetColor(color);
			}
		}

		public void UpdateDragPosition(Vector2 mousePos)
		{
			// Subtracting the offset keeps the grab point under the cursor: with offset (1, 1), a
			// mouse at (10, 10) puts the item at (9, 9). The z coordinate is kept.
			this.Clip.transform.position = new Vector3(mousePos.x - this._data.DragOffset.x, mousePos.y - this._data.DragOffset.y, this.Clip.transform.position.z);
			if (this._data.UobjRef != null)
			{
				this._data.UobjRef.UpdateZCoord(true, 0f, null);
			}
		}

		public void SetItemType(ScrollItemBase.ItemTypeE itemType)
		{
			this._data.ItemType = itemType;
		}

		public void ChangeDepth(int val)
		{
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.DecorationsItem || this._data.ItemType == ScrollItemBase.ItemTypeE.UsableObjectItem)
			{
				// Adds val to the current modifier rather than replacing it; GetDepth reads the
				// same value back.
				this._data.UobjRef.SetZDepthMod(this._data.UobjRef.GetZDepthMod() + val);
			}
		}

		public int GetDepth()
		{
			if (this._data.ItemType == ScrollItemBase.ItemTypeE.DecorationsItem || this._data.ItemType == ScrollItemBase.ItemTypeE.UsableObjectItem)
			{
				return this._data.UobjRef.GetZDepthMod();
			}
			return 0;
		}

		public void Destruct()
		{
			// Links are dropped from the spawner list before the objects behind them are
			// destroyed, and all three references are nulled at the end.
			SpawnerController.RemoveFromSpawnerList(this._data.TargetMonoRef);
			SpawnerController.RemoveFromSpawnerList(this._data.NpcSpawnerRef);
			SpawnerController.RemoveFromSpawnerList(this._data.UobjRef);
			UObjectsController.DestructUObject(this._data.UobjRef);
			TargetController.DestructTarget(this._data.TargetMonoRef);
			UnityEngine.Object.Destroy(this.Clip);
			this.Clip = null;
			this._data.UobjRef = null;
			this._data.TargetMonoRef = null;
			this._data.NpcSpawnerRef = null;
		}
	}
}
