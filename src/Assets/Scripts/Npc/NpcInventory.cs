/*
 * Keeps the item list of one NPC and mirrors additions onto the screen inventory reached through
 * GameController.Instance. Items are built as ItemTemplate objects bound to the owning NPC, and
 * every query walks the list matching on item tid or item kind. Adding an item first destructs and
 * drops the current contents, so the list and the screen inventory both end up holding just the
 * newest item. Use paths check IsUsed and IsLocked before calling Use, and some also require
 * CheckUseCount.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Item;
using Assets.Scripts.Controllers.Game;

namespace Assets.Scripts.Npc
{
    public class NpcInventory
    {
        /// <summary>
        /// Owner handed to each ItemTemplate created here; it stays null when the constructor
        /// receives null.
        /// </summary>
        private NpcBase _npc;
        private List<ItemTemplate> inventory = new List<ItemTemplate>();
        public NpcInventory(NpcBase npc)
        {
            if (npc != null)
                this._npc = npc;
        }

        public void AddItem(ItemTemplate.ItemTidE tid)
        {
            // Existing items are destructed and removed first, so after this call the list holds
            // only the new item.
            Clear();

            ItemTemplate item = new ItemTemplate(this._npc);
            item.Create(tid);

            inventory.Add(item);

            // The screen inventory is emptied before the add so that it matches the single-item
            // list.
            GameController.Instance.GetScreenInventory().RemoveAllItems();
            GameController.Instance.GetScreenInventory().AddItemToScreenInventory(tid);
        }

        public void AddItemAndShow(ItemTemplate.ItemTidE tid)
        {
            // ShowItem is called only after AddItem has put the tid on the screen inventory.
            AddItem(tid);
            GameController.Instance.GetScreenInventory().ShowItem(tid);
        }

        public bool AvailableItem(ItemTemplate.ItemTidE tid)
        {
            foreach (ItemTemplate item in inventory)
            {
                // Returns true on the first matching item that is unused, unlocked and passes
                // CheckUseCount. If several items share the tid, each is checked until one
                // qualifies.
                if (item.GetItemTid().Equals(tid))
                    if (!item.IsUsed() && !item.IsLocked() && item.CheckUseCount())
                        return true;
            }
            return false;
        }

        public bool UseItem(ItemTemplate.ItemTidE tid)
        {
            foreach (ItemTemplate item in inventory)
            {
                // Unlike AvailableItem, this skips CheckUseCount and calls Use(false) on every
                // matching unused, unlocked item rather than stopping at the first.
                if (item.GetItemTid().Equals(tid))
                    if (!item.IsUsed() && !item.IsLocked())
                        item.Use(false);
            }

            return false;
        }

        public List<ItemTemplate> GetInventoryList()
        {
            // The live list is returned rather than a copy, so a caller's changes alter this
            // inventory directly.
            return this.inventory;
        }



        public void UseWeaponItem()
        {
            foreach (ItemTemplate item in inventory)
            {
                // Every usable weapon item is used in one pass, not just the first.
                if (item.IsWeapon())
                    if (!item.IsUsed() && !item.IsLocked() && item.CheckUseCount())
                        item.Use();
            }
        }



        public void UseUserItem()
        {
            foreach (ItemTemplate item in inventory)
            {
                if (item.IsNpcEffect())
                    if (!item.IsUsed() && !item.IsLocked() && item.CheckUseCount())
                        item.Use();
            }
        }

        public bool HasBaton()
        {
            foreach (ItemTemplate item in inventory)
            {
                // Matches on tid alone, so a used or locked baton still counts.
                if (item.GetItemTid().Equals(ItemTemplate.ItemTidE.Baton))
                    return true;
            }
            return false;
        }

        public bool ItemExists(ItemTemplate.ItemTidE tid)
        {
            foreach (ItemTemplate item in inventory)
            {
                if (item.GetItemTid().Equals(tid))
                    return true;
            }
            return false;
        }

        public void Clear()
        {
            // Each item's Destruct runs before the list itself is emptied.
            inventory.ForEach(delegate(ItemTemplate e)
            {
                e.Destruct();
            });
            inventory.Clear();
        }

        private void DestroyItem(ItemTemplate.ItemTidE tid)
        {
            inventory.ForEach(delegate(ItemTemplate e)
            {
                if (e.GetItemTid() == tid)
                {
                    e.Destruct();
                    return;
                }
            });
            return;
        }
    }
}
