using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// An item lying in the level (dropped by an NPC, placed by a spawner, or the invisible one a
    /// merchant stands by). Use hands spawnedItem to the player once and hides the item; taking it
    /// from a merchant ends the merchant's trade.
    /// </summary>
    public class UObjItemSpawnerAi : UObjectBase
    {
        private const string MERCHANT_TAG = "InvisibleItemSpawner";

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            SuspicionsValueAdd = 0;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            StatusBarText = Lang.Transl("take");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            if (itemSpawner)
            {
                NpcController.GetPlayer().GetInventory().AddItemAndShow(spawnedItem);
            }
            if (Tag == MERCHANT_TAG)
            {
                NpcController.Instance.TakeItemFromMerchant();
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
