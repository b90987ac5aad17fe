/*
 * Turns a scene object into a ninja smoke grenade that goes off as soon as it is initialised. It
 * plays a particle emitter, applies the ThrowGrenadeSmokeNinja weapon on a repeating timer and
 * disarms itself after DISARM_DELAY. Init loads the emitter and calls Use directly, so the grenade
 * needs no player action. Activate and Disarm both hide all four visual states, so the smoke
 * particles are the only thing seen.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjNinjaSmokeGrenadeAi : UObjectBase
    {
        private const int DISARM_DELAY = 200;

        private GameObject ParticlesEmitterContainer;
        private ZennerelEmitter zennerelEmiter;

        public UObjNinjaSmokeGrenadeAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.ThrowGrenadeSmokeNinja, Vector2.zero);

            LoadParticlesEmiter();

            // The weapon and emitter must be set up before this call, because Use goes straight to
            // Activate, which needs both.
            Use();
        }

        public override void Use()
        {
            base.Use();
            Activate();
        }

        public void Activate()
        {

            Used.SetActive(false);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);

            PlayParticleEmiter();
            // The smoke effect is reapplied on a repeating timer until Disarm deletes the timers.
            AddTimer(5, ApplyEffectDecriseRadius, false);
            // Disarm runs once after DISARM_DELAY and ends both the effect timer and the
            // particles.
            AddTimer(DISARM_DELAY, Disarm, true);
        }

        private void ApplyEffectDecriseRadius()
        {
            // Each pass applies the weapon at GetReyCastPosition, so the effect follows wherever
            // that position lies at the time.
            DamageController.PlayDamageInPosition(GetReyCastPosition(), _weapon);
        }
        
        private void Disarm()
        {
            Debug.Log("UObjNinjaSmokeGrenadeAi::Disarm");

            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);
            Used.SetActive(false);
            DeleteTimers();
            StopParticleEmiter();
        }
        
        void OnDestroy()
        {
            Destruct();
        }
        
        void LoadParticlesEmiter()
        {
            ParticlesEmitterContainer = GOManager.GetChildByName(Clip, "ParticlesEmitterContainer");
            
            // If the container is missing, zennerelEmiter stays null, and the play and stop
            // helpers skip their calls.
            if(ParticlesEmitterContainer != null)
            {
                zennerelEmiter = GOManager.GetChildByName(ParticlesEmitterContainer, "ParticlesEmitter").GetComponent<ZennerelEmitter>();
            }
        }

        void PlayParticleEmiter()
        {
            if (zennerelEmiter != null)
            {
                zennerelEmiter.PlayEmitter();
            }
        }

        void StopParticleEmiter()
        {
            Debug.Log("UObjNinjaSmokeGrenadeAi::StopParticleEmiter");

            if (zennerelEmiter != null)
            {
                zennerelEmiter.StopEmitter();
            }
        }
    }
}
