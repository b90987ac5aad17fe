/*
 * Food trap that turns into a poison area for a fixed time after use. Init sets up a gas weapon
 * with radius 40 and starts the player search. Use swaps to the Used sprite, plays the poisoned
 * beer sound at the clip and shows the timer sign. After 10, WaitBeforeInflictDamage shows Active,
 * starts InflictDamage at an interval of DELAY_BETWEEN_DAMAGE (300) and schedules Disarm at
 * DAMAGE_TIME (200 * 20 = 4000). That allows about 13 damage ticks before Disarm clears every
 * timer and leaves only the Used sprite shown.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjPoisonedFoodAi : UObjectBase
    {
        private const int WAIT_TIME = 200;
        private const int DAMAGE_TIME = 200 * 20;
        private const int DELAY_BETWEEN_DAMAGE = 300;
        private const int WEAPON_RADIUS = 40;

        private tk2dSpriteAnimator _animation;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.GasExplosion);
            _weapon.Radius = WEAPON_RADIUS;
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("poisoned"));
            StatusBarText = Lang.Transl("Poison food");
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Used.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_POISONED_BEER, AudioController.ChannelTypeE.Effects);
            // The sound is placed at the clip's position and passed the clip itself, with the same
            // 10f * 10f and 50f values the other traps use.
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_POISONED_BEER, Clip.transform.position, 10f * 10f, 50f, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
            AddTimer(10, WaitBeforeInflictDamage, true);
        }

        private void WaitBeforeInflictDamage()
        {
            Used.SetActive(false);
            Active.SetActive(true);
            // This timer repeats the poison tick. Disarm is the only place that stops it.
            AddTimer(DELAY_BETWEEN_DAMAGE, InflictDamage);
            AddTimer(DAMAGE_TIME, Disarm, true);
        }

        public void InflictDamage()
        {
            // Each tick reapplies Poisoned to CanBePoisioned NPCs, passing WEAPON_RADIUS (40) and
            // 0.
            AddEffectToNpcList(StatusEffectData.EffectTidE.Poisoned, WEAPON_RADIUS, 0, NpcStatusDataController.StatusE.CanBePoisioned);
        }

        private void Disarm()
        {
            // DeleteTimers runs first so that no InflictDamage or search tick fires after the trap
            // is disarmed.
            DeleteTimers();
            Used.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
