/*
 * Throws a grenade using the player's last force and deals fist damage to NPCs it hits fast
 * enough. When its timer fires, it spawns a smoke trap object, plays the explosion sound and
 * emitter, hides the grenade and leaves Destruct to the emitter's clear callback. Create sets up
 * the emitter, collision listener and timer only when both a Rigidbody and a player exist.
 */
namespace Assets.Scripts.Weapons
{
    using Assets.Scripts.Controllers.Audio;
    using Assets.Scripts.Controllers.Npc;
    using Assets.Scripts.Controllers.UObjects;
    using Assets.Scripts.Core.GameObjectManager;
    using Assets.Scripts.Core.ParticlesSystem;
    using Assets.Scripts.Item;
    using Assets.Scripts.Npc;
    using Assets.Scripts.SceneObjects;
    using System;
    using UnityEngine;

    public class ThrowableGrenade : WeaponInstBase
    {
        private ZennerelEmitter _explosionEmmiter;
        private Rigidbody _rigidComp;

        public ThrowableGrenade()
        {
        }

        public override void Create(WeaponInstDescriptior inst)
        {
            base.Create(inst);
            this._rigidComp = base.Clip.GetComponent<Rigidbody>();
            if ((this._rigidComp != null) && (NpcController.GetPlayer() != null))
            {
                this._explosionEmmiter = GOManager.GetChildByName(base.Clip, "ExplosionEmitter").GetComponent<ZennerelEmitter>();
                // Stops the grenade from colliding with the player's character controller, so the
                // thrower is not struck by their own throw.
                Physics.IgnoreCollision(base.Clip.GetComponent<Collider>(), NpcController.GetPlayer().GetNpcCompsData().CharController);
                this._rigidComp.AddForce((Vector3) (NpcController.GetPlayer().ParamsData.GetLastForce() * 500f));
                base.CollisionListenerComp.Init((WeaponInstBase) this);
                base.AddTimer(100, new Action(this.LaunchDamage), false);
            }
        }

        public override void CollisionImpulse(Collision collision)
        {
            // Each contact on layer 9 is checked on its own, so one collision with several such
            // contacts can damage the NPC more than once.
            foreach (ContactPoint point in collision.contacts)
            {
                if (point.otherCollider.gameObject.layer == 9)
                {
                    // Only impacts faster than 18 units per second do harm: a speed of 20 applies
                    // damage, while a speed of 15 does nothing.
                    if (this._rigidComp.velocity.magnitude > 18f)
                    {
                        NpcBase npcFromObject = NpcController.GetNpcFromObject(point.otherCollider.gameObject);
                        if (npcFromObject != null)
                        {
                            Vector3 position = npcFromObject.GetReyCastPosition();
                            Weapon weapon = new Weapon(Weapon.WeaponTypeE.Fist, new Vector2());
                            DamageController.PlayDamageInPosition(position, weapon, npcFromObject);
                        }
                    }
                }
            }
        }

        private void LaunchAudio()
        {
            NpcBase player = NpcController.GetPlayer();
            // The explosion is heard only when the player exists, has a clip, and is less than 100
            // units from the grenade.
            if (((player != null) && (player.GetNpcCompsData().Clip != null)) && (Vector3.Distance(player.GetNpcCompsData().Clip.transform.position, base.Clip.transform.position) < 100f))
            {
                AudioController.Instance.PlayAudio(AudioController.Instance.S_EXPLOSION, AudioController.ChannelTypeE.Effects, false, false);
                AudioController.Instance.SetSoundProps(AudioController.Instance.S_EXPLOSION, base.Clip.transform.position, 150f, 50f, null);
            }
        }

        private void LaunchDamage()
        {
            UObjectsController.CreateUObj(base.Clip.transform.position, "SmokeTrap", UObjectBase.ObjectAiTypeE.NinjaSmokeGrenade, ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.NinjaSmokeGranade, false, 0f, null, "SmokeTrap");
            // Clears the timer list so nothing scheduled fires again after the explosion.
            this.RemoveTrap();
            this.LaunchAudio();
            this._explosionEmmiter.PlayEmitter();
            base.Clip.gameObject.renderer.enabled = false;
            this._explosionEmmiter.OnClearParticlesAction = new Action(this.Destruct);
        }

        private void RemoveTrap()
        {
            base.DeleteTimers();
        }
    }
}
