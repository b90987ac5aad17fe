/*
 * Serializable unlock flag for one purchasable item: created locked with a fixed id, and opened
 * only through OpenItem, with no way to lock it again.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    [Serializable]
    public class SaveGameItemData
    {
        private Assets.Scripts.Item.ItemTemplate.ItemTidE item_tid;

        /// <summary>
        /// open-  открыт предмет или нет
        /// </summary>
        private bool open;

        public SaveGameItemData(Assets.Scripts.Item.ItemTemplate.ItemTidE tid)
        {
            item_tid = tid;
            open = false;
        }

        public void OpenItem()
        {
            open = true;
        }

        public Assets.Scripts.Item.ItemTemplate.ItemTidE ItemTid
        {
            get { return item_tid; }
        }

        public bool IsOpen
        {
            get { return open; }
        }
    }
}
