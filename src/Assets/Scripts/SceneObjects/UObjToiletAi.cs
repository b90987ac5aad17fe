/*
 * Drops a toilet on NPCs within radius 25, killing them and hiding their bodies. Use does nothing
 * beyond the base call and hiding the highlight unless a victim is available. Otherwise it
 * switches to the Active animation and deals damage on the animation event. On completion it
 * leaves only the Used state showing and asks for an A* rescan.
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
    public class UObjToiletAi : UObjectBase
    {
        private const int WEAPON_RADIUS = 25;

        private tk2dSpriteAnimator _toiletActiveComp;
        public UObjToiletAi()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _toiletActiveComp = GOManager.GetChildByName(gameObject, "Active").GetComponent<tk2dSpriteAnimator>();

            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBody, Vector2.zero);
            _weapon.Radius = WEAPON_RADIUS;
            _weapon.SoundString = AudioController.Instance.S_TOILET_FALL;
            SearchMask = 6656;
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            SetScoreOnKill(23);
            StatusBarText = Lang.Transl("use");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);

            // With no victim in reach the prop keeps its Normal sprite and no animation handlers
            // are set.
            if (!IsAvailableVictim())
            {
                return;
            }

            Active.SetActive(true);
            Normal.SetActive(false);

            PlayUseActiveSound();

            _toiletActiveComp.AnimationEventTriggered = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
            {
                InflictDamage();
            };

            _toiletActiveComp.AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
            {
                Used.SetActive(true);
                _toiletActiveComp.Stop();
                Active.SetActive(false);
                Normal.SetActive(false);
                // The used prop now stands where the normal one was, so pathfinding is asked to
                // rescan.
                TargetController.NeedRescanAstar();
            };
        }

        private void InflictDamage()
        {
            // Adds the player's id to the weapon's MaskId right before each hit, so the damage
            // call receives the player in its mask.
            _weapon.MaskId.Add(NpcController.GetPlayerId());

            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
