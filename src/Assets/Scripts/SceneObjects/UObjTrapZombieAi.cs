/*
 * A bear trap variant that catches zombies and then rearms itself. Setup and arming match the
 * plain trap: a player search with an activation radius of 12, the Active sprite and a timer sign
 * on Use, then, after DELAY, a repeating SearchAnyZombieInRange with Activation registered as its
 * callback. When Activation hits someone, it shows the Used sprite, deletes the timers and
 * schedules Reset after a RELOAD_TIME of 100.
 */
using Assets.Scripts.Weapons;
using Assets.Scripts.Npc;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Holoville.HOTween;
using Holoville.HOTween.Core.Easing;
using UnityEngine;


namespace Assets.Scripts.SceneObjects
{
    public class UObjTrapZombieAi : UObjectBase
    {
        private const int DELAY = 2;
        private const int WEAPON_RADIUS = 15;

        public const int RELOAD_TIME = 100;

        public UObjTrapZombieAi()
        {

        }

       
        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody, Vector2.zero);
            _weapon.Radius = WEAPON_RADIUS;

            ActivationRadius = 12;
            AddTimer(RefreshRateSearch, SearchPlayerInRange);
            SearchMask = 6656;
            SetScoreOnKill(23);

            Normal.SetActive(true);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("Use");
        }

        public override void Use()
        {
            base.Use();
            
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            Used.SetActive(false);
            AddTimer(DELAY, LaunchSearchVictimProcess, true);

            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
        }

        private void LaunchSearchVictimProcess()
        {
            // DeleteTimers first clears the arming and player-search timers, so only the zombie
            // search runs until a catch.
            DeleteTimers();
            // The player's id is masked for the zombie search that follows.
            ObjectIdMask.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(Activation);
            AddTimer(RefreshRateSearch, SearchAnyZombieInRange);
        }

        public void Activation()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            // A miss leaves the zombie search running; only a hit ends it.
            if (_weapon.LastVictim != null)
            {
                Used.SetActive(true);
                HighLight.SetActive(false);
                Normal.SetActive(false);
                Active.SetActive(false);

                DeleteTimers();

                HideForcedUObjTypeAnimation();

                // Scheduled after DeleteTimers so that the reload timer itself is not cleared.
                AddTimer(RELOAD_TIME, Reset, true);
            }
        }
       
        private void OnDestroy()
        {
            Destruct();
        }
    
    }
}
