using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Weapons;

namespace Assets.Scripts.Item
{
    /// <summary>
    /// An item in an NPC's inventory. Create copies the rules of its tid from ItemTemplateList: a
    /// weapon item used to attack hits with its weapon from the owner's position (used as an
    /// object's required item, it only counts the use), an NPC effect item puts its
    /// object into the level at the owner's feet. Each Use spends one use; an item with no uses
    /// left is used up.
    /// </summary>
    public class ItemTemplate
    {
        /// <summary>
        /// Names are the prefabs Items/&lt;tid&gt; and Objects/ItemSpawner&lt;tid&gt;; no = none.
        /// </summary>
        public enum ItemTidE
        {
            no,
            Baton,
            Sword,
            NinjaSmokeGranade,
            BombWithRemoteControll,
        }

        private NpcBase _owner;
        private ItemTidE _tid = ItemTidE.no;
        private string _title = string.Empty;
        private string _statusBarText = string.Empty;
        /// <summary>0 = no limit.</summary>
        private int _useCount;
        private int _usedCount;
        private bool _used;
        private Weapon.WeaponTypeE? _weaponType;
        private UObjectBase.ObjectAiTypeE? _effectObject;

        public ItemTemplate(NpcBase owner)
        {
            _owner = owner;
        }

        /// <summary>A template of ItemTemplateList: it has no owner, so it cannot be used.</summary>
        internal ItemTemplate(ItemTidE tid, string title, int useCount, Weapon.WeaponTypeE? weaponType,
            UObjectBase.ObjectAiTypeE? effectObject, string statusBarText)
        {
            _tid = tid;
            _title = title;
            _useCount = useCount;
            _weaponType = weaponType;
            _effectObject = effectObject;
            _statusBarText = statusBarText;
        }

        public void Create(ItemTidE tid)
        {
            _tid = tid;
            var template = ItemTemplateList.Instance.GetItemByTid(tid);
            if (template == null)
                return;
            _title = template._title;
            _useCount = template._useCount;
            _weaponType = template._weaponType;
            _effectObject = template._effectObject;
            _statusBarText = template._statusBarText;
        }

        public ItemTidE GetItemTid()
        {
            return _tid;
        }

        public bool IsUsed()
        {
            return _used;
        }

        /// <summary>Locked while it has no living owner to use it.</summary>
        public bool IsLocked()
        {
            return _owner == null || _owner.StatusData.IsDead;
        }

        /// <summary>True while uses are left.</summary>
        public bool CheckUseCount()
        {
            return _useCount == 0 || _usedCount < _useCount;
        }

        public bool IsWeapon()
        {
            return _weaponType.HasValue;
        }

        public bool IsNpcEffect()
        {
            return _effectObject.HasValue;
        }

        public bool ShowInStatusBar()
        {
            return !IsUsed() && !IsLocked() && CheckUseCount();
        }

        public string GetStatusBarText()
        {
            return Lang.Transl(_statusBarText);
        }

        public string GetItemTitle()
        {
            return Lang.Transl(_title);
        }

        public void Use(bool attack = true)
        {
            if (IsUsed() || IsLocked() || !CheckUseCount())
                return;

            _usedCount++;
            if (attack && _weaponType.HasValue)
            {
                // The hit is dealt with the item's weapon as the owner's current one, as
                // DamageController reaches victims through the attacker's weapon; the owner stays
                // out of its own weapon's leftovers (smoke).
                var weapon = new Weapon(_weaponType.Value);
                weapon.MaskId.Add(_owner.GetNpcCompsData().Clip.GetInstanceID());
                Weapon ownerWeapon = _owner.CurrWeapon;
                _owner.CurrWeapon = weapon;
                DamageController.PlayDamageInPosition(_owner.GetReyCastPosition(), weapon, _owner);
                _owner.CurrWeapon = ownerWeapon;
            }
            if (_effectObject.HasValue)
            {
                UObjectsController.CreateUObj(_owner.GetNpcCompsData().Clip.transform.position, _tid.ToString(), _effectObject.Value,
                    ItemTidE.no, ItemTidE.no, false, 0f, null);
            }

            if (!CheckUseCount())
                _used = true;
        }

        /// <summary>Detaches the item from its owner; it is locked from then on.</summary>
        public void Destruct()
        {
            _owner = null;
        }
    }
}
