/*
 * Turns a scene object into a pile of logs that the player pushes onto a victim, kills the victim
 * and hides the body. The logs then stay on the ground as an obstacle for pathfinding. Use shows
 * the Active animation, but it hooks the animation callbacks only when IsAvailableVictim reports a
 * target. An animation event in the rolling animation deals the damage. When the animation
 * completes, the Used sprite is shown, the blocked nodes are locked and an A* rescan is requested.
 * If no one was hit, the Used animator is switched to its "Dropped" clip and the player character
 * says it needs a victim.
 */
using System;
using UnityEngine;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Pathfinding;
using Assets.Scripts.Weapons;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public class UObjLogsAi : UObjectBase
    {
        private const int WEAPON_RADIUS = 32;

        private tk2dSpriteAnimator _logsActiveComp, _logsUsedComp;

        public UObjLogsAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _logsActiveComp = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();
            _logsUsedComp = GOManager.GetChildByName(gameObject, "Used").GetComponent<tk2dSpriteAnimator>();

            // The weapon reuses the KillAndHideBody type, and the radius and sound are overridden
            // for the logs.
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody, Vector2.zero);
            _weapon.Radius = WEAPON_RADIUS;
            _weapon.SoundString = AudioController.Instance.S_LOGS_FALL;
            SearchMask = 6656;
            
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            
            SetScoreOnKill(23, String.Empty);

            StatusBarText = Lang.Transl("Push");
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);
            
            Active.SetActive(true);
            Normal.SetActive(false);

            // With no available victim, Use returns after switching to the Active visual, and no
            // animation callbacks are set.
            bool isTargetFound = IsAvailableVictim();
            
            if (!isTargetFound)
                return;

            // Damage is tied to an event frame inside the Active animation, not to the moment of
            // use, so the hit matches the logs landing.
            _logsActiveComp.AnimationEventTriggered = (anim, clip, value) => 
            {
                InflictDamage();
            };

            _logsActiveComp.AnimationCompleted = (animator, clip) =>
            {
                // LastVictim is set by the damage call made from the animation event, which is
                // expected to fire before the animation completes.
                if (_weapon.LastVictim == null)
                {
                    _logsUsedComp.DefaultClipId = _logsUsedComp.GetClipIdByName("Dropped");
                }
                
                Used.SetActive(true);
                
                // The blocked nodes are locked before the rescan request, so the rescanned A*
                // graph treats the fallen logs as an obstacle.
                LockBlockedNodes();
                _logsActiveComp.Stop();
                Active.SetActive(false);
                TargetController.NeedRescanAstar();
            };
        }

        private void InflictDamage()
        {
            // The damage is applied at GetRaycastPosition using the WEAPON_RADIUS set in Init.
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            if (_weapon.LastVictim == null)
            {
                NpcController.GetPlayer().GetDialogController().ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"), 50);
            }
        }
        
        void OnDestroy()
        {
            Destruct();
        }
    }
}
