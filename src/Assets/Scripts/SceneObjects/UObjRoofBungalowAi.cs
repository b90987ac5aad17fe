/*
 * Bungalow roof that, once used, waits and then collapses on the first living target other than
 * the player. Use starts the active animation and the explosion timer sign, and after
 * STANDART_DELAY runs LaunchSearchVictimProcess. That method masks the player id, registers
 * InflictDamage as the callback for a nearby live target and starts SearchAnyLiveInRange.
 * InflictDamage shows Used, deletes timers to end the search, fires the weapon and plays the
 * breaking sound.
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
    public class UObjRoofBungalowAi : UObjectBase
    {
        private const int DELAY = 20 * 20;
        private tk2dSpriteAnimator _animation;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _animation = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.Bookshelf);
            Normal.SetActive(true);
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SetScoreOnKill(23, string.Empty);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("mar bungalow");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            _animation.gameObject.SetActive(true);
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess, true);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
        }

        public void LaunchSearchVictimProcess()
        {
            // Clears the delay timer and the player search timer so that only the live search
            // below stays active.
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());
            // Each call adds another entry to the list, so InflictDamage runs when the search
            // reports a live target in range.
            OnLiveNearbyList.Add(InflictDamage);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            _animation.gameObject.SetActive(false);
            // Timers are deleted before the damage call so the search cannot fire InflictDamage a
            // second time.
            DeleteTimers();
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BAR_BROKEN, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BAR_BROKEN, Clip.transform.position,
                10f * 10f, 50f, Clip);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            // The animator reference is dropped before the base cleanup runs.
            _animation = null;
            Destruct();
        }
    }
}
