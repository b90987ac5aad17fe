/*
 * Undermines a tower that collapses onto the wharf, killing every NPC within radius 40 and hiding
 * their bodies. Use plays the Active animation. Its event deals damage and swaps InstObj to the
 * "wharf_1-broken" sprite. Its completion shows the Used sprite, locks the blocked nodes and asks
 * for an A* rescan. DestroyBridgeMessage reaches the same end without the animation: it deals
 * damage at once and shows Used after a delay of 20, with its renderer turned off.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTowerAi : UObjectBase
    {
        private const int WEAPON_RADIUS = 40;

        private tk2dSpriteAnimator _towerActiveComp;
        private tk2dSprite _instObjSprite;

        public UObjTowerAi()
        {

        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _instObjSprite = GOManager.GetChildByName(gameObject, "InstObj").GetComponent<tk2dSprite>();
            _towerActiveComp = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();

            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody, Vector2.zero);
            _weapon.Radius = WEAPON_RADIUS;
            // With SingleTarget false, one hit takes every NPC in range.
            _weapon.SingleTarget = false;
            SearchMask = 6656;
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            SetScoreOnKill(23);
            StatusBarText = Lang.Transl("Undermine tower");
        }

        /// <summary>
        /// Called instead of Use. The InstObj sprite breaks at once, but the Used state comes only
        /// after the timer.
        /// </summary>
        public void DestroyBridgeMessage()
        {
            InflictDamage();
            _instObjSprite.spriteId = _instObjSprite.GetSpriteIdByName("wharf_1-broken");
            AddTimer(20, ActivateUsed, true);
        }

        private void ActivateUsed()
        {
            TargetController.NeedRescanAstar();
            Used.SetActive(true);
            
            // The Used object is switched on so that its nodes get locked, but its sprite stays
            // hidden on this path. The animated path turns the renderer on instead.
            Used.GetComponent<tk2dSprite>().renderer.enabled = false;
            LockBlockedNodes();
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);
            Active.SetActive(true);
            Normal.SetActive(false);

            _towerActiveComp.AnimationEventTriggered = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
            {
                InflictDamage();
                _instObjSprite.spriteId = _instObjSprite.GetSpriteIdByName("wharf_1-broken");
            };

            _towerActiveComp.AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
            {
                Used.SetActive(true);
                Used.GetComponent<tk2dSprite>().renderer.enabled = true;
                LockBlockedNodes();
                _towerActiveComp.Stop();
                Active.SetActive(false);
                TargetController.NeedRescanAstar();
            };
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
