using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Item;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	/// <summary>
	/// The player's items on the level HUD: the icon prefab Items/&lt;tid&gt; of each item, in a
	/// container of its own under the GUI. An icon's "Required" child is lit while the player
	/// stands at an object that needs the item.
	/// </summary>
	public class ScreenInventory
	{
		private GameObject _container;
		private Dictionary<ItemTemplate.ItemTidE, GameObject> _items = new Dictionary<ItemTemplate.ItemTidE, GameObject>();

		public void Init()
		{
			_items.Clear();
			_container = new GameObject("ScreenInventory");
			GOManager.SetParent(GameController.Instance.GuiContainer, _container, true);
		}

		public void AddItemToScreenInventory(ItemTemplate.ItemTidE tid)
		{
			if (_container == null || _items.ContainsKey(tid))
				return;

			GameObject item = GOManager.LoadFromResources("Items/" + tid, _container);
			if (item == null)
				return;

			GOManager.SetActive(GOManager.GetChildByName(item, "Required"), false);
			_items.Add(tid, item);
		}

		public void RemoveAllItems()
		{
			foreach (GameObject item in _items.Values)
			{
				GOManager.Destroy(item);
			}
			_items.Clear();
		}

		/// <summary>
		/// Presents a newly found item with the found-item sign.
		/// </summary>
		public void ShowItem(ItemTemplate.ItemTidE tid)
		{
			GameController.Instance.findItemController.Show(tid);
		}

		public void HighLightItem(ItemTemplate.ItemTidE tid)
		{
			SetHighLight(tid, true);
		}

		public void HideHighLightItem(ItemTemplate.ItemTidE tid)
		{
			SetHighLight(tid, false);
		}

		public void Destruct()
		{
			RemoveAllItems();
			GOManager.Destroy(_container);
			_container = null;
		}

		private void SetHighLight(ItemTemplate.ItemTidE tid, bool value)
		{
			GameObject item;
			if (_items.TryGetValue(tid, out item))
			{
				GOManager.SetActive(GOManager.GetChildByName(item, "Required"), value);
			}
		}
	}
}
