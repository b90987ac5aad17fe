/*
 * An explosive billboard trap. While idle, the Advertising animator keeps playing random clips,
 * and each completion picks the next one. Init starts a player-in-range search. After DELAY, Use
 * runs LaunchSearchVictimProcess, which replaces the timers with a search for living NPCs, with
 * the player's ID placed in ObjectIdMask. The first hit calls Explosion, which shows the Used
 * state and hooks the gas-explosion damage to the Used animator's animation event.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Level;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBillboardAi : UObjectBase
    {
        private const int DELAY = 200;
        private const int WEAPON_RADIUS = 40;

        private tk2dSpriteAnimator _advertisingAnim;
        private tk2dSpriteAnimator _usedAnim;
        tk2dSpriteAnimator _animation;
        /// <summary>
        /// Index of the last clip played. PlayRandomClip compares against it so the same clip is
        /// not picked twice in a row.
        /// </summary>
        private int _currentClip;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.GasExplosion, new Vector2());
            _weapon.Radius = WEAPON_RADIUS;
            ActivationRadius = 30;
            _advertisingAnim = GOManager.GetChildByName(Normal, "Advertising").GetComponent<tk2dSpriteAnimator>();
            _usedAnim = Used.GetComponent<tk2dSpriteAnimator>();
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = Level.Mask.PlayerMask;
            SetScoreOnKill(23, Lang.Transl("explosion"));
            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("mar object");
            // Each completion calls PlayRandomClip, which installs this handler again for the next
            // clip.
            _advertisingAnim.AnimationCompleted = (a, b) => PlayRandomClip();
        }

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            AddTimer(DELAY, LaunchSearchVictimProcess);
            
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
        }

        void PlayRandomClip()
        {
            // c starts at 0 and is redrawn until it differs from _currentClip and does not name
            // the "Explode" clip. For example, with clips [Idle, Wave, Explode] and _currentClip
            // 1, c = 0 passes at once.
            int c = 0;
            while (_currentClip == c || _advertisingAnim.Library.clips[c].name == "Explode")
                c = Random.Range(0, _advertisingAnim.Library.clips.Length);

            _currentClip = c;
            _advertisingAnim.Play(_advertisingAnim.Library.clips[c]);
            _advertisingAnim.AnimationCompleted = (a, b) => PlayRandomClip();
        }

        public void LaunchSearchVictimProcess()
        {
            // Removes the player search before the victim search is queued, so the two searches
            // never run together.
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

            DeleteTimers();
            // Damage is applied from the Used animator's event callback, not at the moment
            // Explosion runs. Each event that clip triggers applies the weapon once more.
            _usedAnim.AnimationEventTriggered = (a, b, c) => DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }



        private void OnDestroy()
        {
            Destruct();
        }

        #endregion
    }
}
