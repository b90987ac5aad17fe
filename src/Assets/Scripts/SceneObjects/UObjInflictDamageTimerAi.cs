using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Trap that, once used, hits everyone around it every REFRESH_DAMAGE steps until DAMAGE_TIME
    /// has passed, then stays Used.
    /// </summary>
    public class UObjInflictDamageTimerAi : UObjectBase
    {
        private const int REFRESH_DAMAGE = 5;
        private const int DAMAGE_TIME = 300;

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
            Normal.SetActive(false);
            Active.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            PlayUseActiveSound();
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
            AddTimer(REFRESH_DAMAGE, InflictDamage, false);
            AddTimer(DAMAGE_TIME, Finish);
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void Finish()
        {
            // Also ends the repeated damage.
            DeleteTimers();
            Active.SetActive(false);
            Used.SetActive(true);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
