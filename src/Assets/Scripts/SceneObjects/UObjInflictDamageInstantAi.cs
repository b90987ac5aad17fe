using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Trap that hits everyone around it once, if a victim is in reach, and then stays Used.
    /// </summary>
    public class UObjInflictDamageInstantAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.InflictDamage);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, string.Empty);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("use");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            // Without a victim the trap is reset and the player says so.
            if (!IsAvailableVictim())
            {
                return;
            }

            _weapon.MaskId.Add(NpcController.GetPlayerId());
            DeleteTimers();
            PlayUseActiveSound();
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            Normal.SetActive(false);
            Used.SetActive(true);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
