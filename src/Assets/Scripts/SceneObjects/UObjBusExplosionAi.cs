/*
 * A gas-explosion bus trap with an 80-unit weapon and activation radius. Init starts a
 * player-in-range search. Use plays useActiveSound at the clip, shows the timer sign and, after
 * STANDART_DELAY, switches to a search for living NPCs, with the player's ID placed in
 * ObjectIdMask. Explosion shows Used, hides the other states, deletes timers, stops the sound and
 * applies damage at the raycast position.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBusExplosionAi : UObjectBase
    {
        private const int DELAY = 400;
        private const int WEAPON_RADIUS = 80;

        tk2dSpriteAnimator _animation;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _animation = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.GasExplosion, new Vector2());
            _weapon.Radius = WEAPON_RADIUS;
            ActivationRadius = 80;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = Level.Mask.PlayerMask;
            SetScoreOnKill(23, Lang.Transl("explosion"));
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("mar object");
        }

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            // The sound started here is stopped in Explosion using the same useActiveSound key.
            AudioController.Instance.PlayAudio(useActiveSound, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(useActiveSound, Clip.transform.position, 100, 50, Clip);
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
        }

        public void LaunchSearchVictimProcess()
        {
            // Removes the player search before the victim search is queued.
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());

            OnLiveNearbyList.Add(Explosion);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void Explosion()
        {
            Used.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);
            // Deleting the timers also ends the victim search, so Explosion is not reached from it
            // again.
            DeleteTimers();
            AudioController.Instance.StopAudio(useActiveSound);
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
