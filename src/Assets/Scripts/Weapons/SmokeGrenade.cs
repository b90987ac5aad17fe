/*
 * Throws a smoke grenade using the player's last force. When its timer fires, it hides the
 * grenade, plays the gas sound and particle emitter, applies blinding smoke damage at its spot,
 * and later stops the emitter. Create arms the grenade only when both a Rigidbody and a player
 * exist. LaunchDamage replaces all timers with ApplyEffectDecreaseRadius and RemoveTrap, and the
 * emitter's clear callback is set to Destruct.
 */
namespace Assets.Scripts.Weapons
{
    using Assets.Scripts.Controllers.Audio;
    using Assets.Scripts.Controllers.Npc;
    using Assets.Scripts.Core.GameObjectManager;
    using Assets.Scripts.Core.ParticlesSystem;
    using Assets.Scripts.Npc;
    using System;
    using UnityEngine;

    public class SmokeGrenade : WeaponInstBase
    {
        private const int DISARM_DELAY = 300;
        private ZennerelEmitter _explosionEmmiter;
        private Rigidbody _rigidComp;

        public SmokeGrenade()
        {
        }

        public override void Create(WeaponInstDescriptior inst)
        {
            base.Create(inst);
            this._rigidComp = base.Clip.GetComponent<Rigidbody>();
            // If either is missing, no emitter is looked up and no timer is set, so the grenade
            // never goes off.
            if ((this._rigidComp != null) && (NpcController.GetPlayer() != null))
            {
                this._explosionEmmiter = GOManager.GetChildByName(base.Clip, "ParticlesEmitter").GetComponent<ZennerelEmitter>();
                // Stops the grenade from colliding with the player's character controller, so the
                // thrower is not struck by their own throw.
                Physics.IgnoreCollision(base.Clip.GetComponent<Collider>(), NpcController.GetPlayer().GetNpcCompsData().CharController);
                // Scales the player's last force by 500, so a last force of (0, 0.2, 1) pushes
                // with (0, 100, 500).
                this._rigidComp.AddForce((Vector3) (NpcController.GetPlayer().ParamsData.GetLastForce() * 500f));
                base.CollisionListenerComp.Init((WeaponInstBase) this);
                base.AddTimer(100, new Action(this.LaunchDamage), false);
            }
        }

        public override void CollisionImpulse(Collision collision)
        {
        }

        private void LaunchAudio()
        {
            NpcBase player = NpcController.GetPlayer();
            AudioController.Instance.PlayAudio(AudioController.Instance.S_EXPLOSION_GAS, AudioController.ChannelTypeE.Effects, false, false);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_EXPLOSION_GAS, player.GetNpcCompsData().Clip.transform.position, 100f, 50f, base.Clip);
        }

        private void LaunchDamage()
        {
            // Timers are cleared before the new ones are added; in the reverse order,
            // ApplyEffectDecreaseRadius and RemoveTrap would be deleted as well.
            base.DeleteTimers();
            this.LaunchAudio();
            base.AddTimer(1, new Action(this.ApplyEffectDecreaseRadius), false);
            base.AddTimer(300, new Action(this.RemoveTrap), true);
            this._explosionEmmiter.PlayEmitter();
            this._explosionEmmiter.OnClearParticlesAction = new Action(this.Destruct);
            // The grenade's renderer and sphere collider are turned off so only the smoke remains
            // visible and the object stops colliding.
            base.Clip.gameObject.renderer.enabled = false;
            SphereCollider component = base.Clip.gameObject.GetComponent<SphereCollider>();
            if (component != null)
            {
                component.enabled = false;
            }
        }

        private void ApplyEffectDecreaseRadius()
        {
            Weapon weapon = new Weapon(Weapon.WeaponTypeE.BlindingSmoke, new Vector2());
            DamageController.PlayDamageInPosition(base.Clip.transform.position, weapon, null);
        }

        private void RemoveTrap()
        {
            base.DeleteTimers();
            this._explosionEmmiter.StopEmitter();
        }
    }
}
