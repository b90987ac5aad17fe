/*
 * Drives a tentacle that starts locked and is started by calling Activate rather than through Use.
 * Activate plays the normal animation. Each animation event hits everything within radius 50 and
 * passes the number of victims to the Eye object. When the clip ends, the frame is reset and the
 * Eye gets a custom event after a delay of 20.
 */
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTentacleAi : UObjectBase
    {
        private const int DELAY = 30;
        private const int WEAPON_RADIUS = 50;

        private tk2dSpriteAnimator animationNormal;

        private Weapon weapon;

        public UObjTentacleAi()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            animationNormal = GOManager.GetChildByName(gameObject, "Normal").GetComponent<tk2dSpriteAnimator>();

            weapon = _weapon = new Weapon(Weapon.WeaponTypeE.KillingHorse, Vector2.zero);
            weapon.Radius = WEAPON_RADIUS;
            SearchMask = 6656;

            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            SetScoreOnKill(23);
            StatusBarText = Lang.Transl("Use");
            SetLocked(true); // Will be unlocked later
        }

        public void Activate()
        {
            animationNormal.Play();

            // The handlers are assigned, not added, so calling Activate again replaces them
            // instead of stacking them.
            animationNormal.AnimationEventTriggered = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b, int c)
            {
                InflictDamage();
                CheckKilledCount();
            };

            animationNormal.AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b)
            {
                animationNormal.StopAndResetFrame();
                AddTimer(20, () => { UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.Eye).EventCustom(null); }, true);
            };
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), weapon);

            // play sound
            AudioController.Instance.PlayAudio(AudioController.Instance.S_TENTACLE, AudioController.ChannelTypeE.Weapons);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_TENTACLE, Clip.transform.position, 100, 50, Clip);
        }

        private void CheckKilledCount()
        {
            // The count is added to the Eye's victumCount and then cleared, so each animation
            // event reports only the victims of its own hit: 2 victims and then 1 give the Eye 3
            // in total.
            if (weapon.VictimsCount > 0)
            {
                UObjectsController.GetUObjFromListByType(UObjectBase.ObjectAiTypeE.Eye).
                gameObject.GetComponent<UObjEyeAi>().victumCount += weapon.VictimsCount;
            }
            weapon.VictimsCount = 0;
        }

        private void OnDestroy()
        {
            Destruct();
            // The tentacle's weapon is also the base _weapon, which holds its kill score; the base
            // Destruct leaves it, so it is destroyed here.
            weapon.Destruct();
        }
    }
}
