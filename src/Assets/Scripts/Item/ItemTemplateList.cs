using System.Collections.Generic;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;

namespace Assets.Scripts.Item
{
    /// <summary>
    /// The rules of every item, one template per tid. The loaders call Create once at start-up.
    /// </summary>
    public class ItemTemplateList
    {
        private static readonly ItemTemplateList _instance = new ItemTemplateList();
        public static ItemTemplateList Instance { get { return _instance; } }

        private readonly Dictionary<ItemTemplate.ItemTidE, ItemTemplate> _templates = new Dictionary<ItemTemplate.ItemTidE, ItemTemplate>();

        public void Create()
        {
            _templates.Clear();
            // tid, title, uses (0 = no limit), weapon, object put into the level, status-bar text
            Add(new ItemTemplate(ItemTemplate.ItemTidE.Baton, "baton", 0, Weapon.WeaponTypeE.StunBaton, null, "stun"));
            Add(new ItemTemplate(ItemTemplate.ItemTidE.Sword, "sword", 0, Weapon.WeaponTypeE.Sword, null, "slash"));
            Add(new ItemTemplate(ItemTemplate.ItemTidE.NinjaSmokeGranade, "ninja smoke grenade", 1, Weapon.WeaponTypeE.ThrowGrenadeSmokeNinja, null, "throw a smoke grenade"));
            Add(new ItemTemplate(ItemTemplate.ItemTidE.BombWithRemoteControll, "bomb with remote control", 1, null, UObjectBase.ObjectAiTypeE.BombWithRemoteControll, "plant a bomb"));
        }

        /// <summary>Null for no and for a tid without a template.</summary>
        public ItemTemplate GetItemByTid(ItemTemplate.ItemTidE tid)
        {
            ItemTemplate template;
            return _templates.TryGetValue(tid, out template) ? template : null;
        }

        private void Add(ItemTemplate template)
        {
            _templates[template.GetItemTid()] = template;
        }
    }
}
