/*
 * Sets up an acid-smoke trap that arms itself during Init: the weapon is built, the particle
 * emitter is located, and Use is called immediately. Use locks the object, adds the clip instance
 * ID of every NPC whose name contains "Ozk" to the weapon's MaskId, and then calls Activate.
 * Activate shows the Active state and the explosion-timer sign and starts the emitter. It then
 * schedules one damage pulse through nested timers, plus a separate Disarm timer that hides every
 * state, deletes timers, stops the emitter and hides the sign.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Level;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjAcidSmokeTrapAi : UObjectBase
    {
        /// <summary>
        /// Disarm delay, in AddTimer's units. It is scheduled alongside the damage chain, so if it
        /// elapses before that chain finishes, DeleteTimers drops the pending pulse.
        /// </summary>
        private const int DISARM_DELAY = 1000;

        private GameObject ParticlesEmitterContainer;
        private ZennerelEmitter zennerelEmiter;

        #region Initialization

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.AcidSmoke, new Vector2());
            _weapon.Radius = 65;
            // The emitter lookup has to come before Use, because Use ends in Activate, which plays
            // the emitter at once.
            LoadParticlesEmiter();
            Use();
        }

        #endregion

        #region Methods

        public override void Use()
        {
            base.Use();

            SetLocked(true);

            // This runs before Activate, so the mask is filled before any damage pulse is
            // scheduled.
            AddOzkToMaskId();

            Activate();
        }

        public void Activate()
        {
            Used.SetActive(false);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            PlayParticleEmiter();
            // Damage comes after three chained delays: 50, then STANDART_DELAY, then 5. Each inner
            // timer exists only once the outer one has fired.
            AddTimer(50, () => AddTimer(STANDART_DELAY, () => AddTimer(5, InflictDamage, false)));
            // Disarm ends in DeleteTimers, so any part of the damage chain still pending at that
            // moment never fires.
            AddTimer(DISARM_DELAY, Disarm);
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void AddOzkToMaskId()
        {
           var npcList = NpcController.GetNpcListByNamePart("Ozk");
            npcList.ForEach(npc =>
            {
                _weapon.MaskId.Add(npc.GetNpcCompsData().Clip.GetInstanceID());
            });
        }

        private void Disarm()
        {
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);
            Used.SetActive(false);
            DeleteTimers();
            StopParticleEmiter();
            HideForcedUObjTypeAnimation();
        }

        /// <summary>
        /// The emitter container is destroyed along with the base cleanup. If LoadParticlesEmiter
        /// found no container, the field passed here is still null.
        /// </summary>
        private void OnDestroy()
        {
            Destruct();
            GOManager.Destroy(ParticlesEmitterContainer);
            zennerelEmiter = null;
        }


        private void LoadParticlesEmiter()
        {
            ParticlesEmitterContainer = GOManager.GetChildByName(Clip, "ParticlesEmitterContainer");
            // With no container, zennerelEmiter stays null, and the play and stop helpers then do
            // nothing.
            if (ParticlesEmitterContainer != null)
            {
                zennerelEmiter = GOManager.GetChildByName(ParticlesEmitterContainer, "ParticlesEmitter").GetComponent<ZennerelEmitter>();
            }
        }

        private void PlayParticleEmiter()
        {
            if (zennerelEmiter != null)
            {
                zennerelEmiter.PlayEmitter();
            }
        }

        private void StopParticleEmiter()
        {
            if (zennerelEmiter != null)
            {
                zennerelEmiter.StopEmitter();
            }
        }


        #endregion
    }
}
