/*
 * A bookshelf trap. Init prepares a Bookshelf weapon and an activation radius, both 15, and starts
 * a player-in-range search. Use hides Normal, shows the Active child, plays the use sound and the
 * timer sign, and after STANDART_DELAY runs LaunchSearchVictimProcess. That method deletes timers,
 * adds the player's ID to ObjectIdMask and registers InflictDamage for any living NPC in range.
 * InflictDamage shows Used, stops the timers and applies the weapon at the raycast position.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Level;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjBookshelfAi : UObjectBase
    {
        private const int DELAY = 400;
        tk2dSpriteAnimator _bookshelfActiveComp;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            // The Active child's animator is cached so its GameObject can be toggled in Use and
            // InflictDamage.
            _bookshelfActiveComp = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.Bookshelf, new Vector2());
            _weapon.Radius = 15;
            ActivationRadius = 15;
            Normal.SetActive(true);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("MAR BOOKSHELF");
            SetScoreOnKill(23);
        }

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            _bookshelfActiveComp.gameObject.SetActive(true);
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess);
            PlayUseActiveSound();
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
        }

        public void LaunchSearchVictimProcess()
        {
            // Removes the player search before the victim search replaces it.
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());

            OnLiveNearbyList.Add(InflictDamage);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            _bookshelfActiveComp.gameObject.SetActive(false);
            // Stopping the timers ends the victim search that called this method.
            DeleteTimers();
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            // The cached reference is cleared before the base cleanup runs.
            _bookshelfActiveComp = null;
            Destruct();
           
        }

        #endregion
    }
}
