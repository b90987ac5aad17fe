/*
 * Deals area damage once at its spot and then removes itself. Create builds a damage descriptor
 * from the instance's damage type and schedules LaunchDamage. LaunchDamage strikes at the clip's
 * position and schedules RemoveTrap, which hides or deactivates the clip.
 */
namespace Assets.Scripts.Weapons
{
    using System;
    using UnityEngine;

    public class FloorPool : WeaponInstBase
    {
        public FloorPool()
        {
        }

        public override void Create(WeaponInstDescriptior inst)
        {
            base.Create(inst);
            // Kept in WeaponDamage so LaunchDamage reuses the damage type set up here.
            this.WeaponDamage = new Weapon(this.instData.DamageType, new Vector2());
            base.AddTimer(15, new Action(this.LaunchDamage), false);
        }

        public override void CollisionImpulse(Collision collision)
        {
            Debug.Log(1);
        }

        private void LaunchDamage()
        {
            DamageController.PlayDamageInPosition(this.Clip.transform.position, this.WeaponDamage, null);
            base.AddTimer(500, new Action(this.RemoveTrap), true);
        }

        private void RemoveTrap()
        {
            base.DeleteTimers();
            tk2dSpriteAnimator component = base.Clip.gameObject.GetComponent<tk2dSpriteAnimator>();
            // Without a "Hide" clip the object is switched off at once; with one, deactivation
            // waits until that animation completes.
            if ((component != null) && (component.GetClipByName("Hide") != null))
            {
                component.Play("Hide");
                component.AnimationCompleted = delegate (tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
                    base.Clip.SetActive(false);
                };
            }
            else
            {
                base.Clip.SetActive(false);
            }
        }
    }
}
