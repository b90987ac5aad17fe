using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Smoke grenade the player sets off. Its smoke blinds the people around it (and hides the
    /// player) every 5 steps until DISARM_DELAY, when the smoke stops.
    /// </summary>
    public class UObjSmokeTrapAi : UObjectBase
    {
        private const int DISARM_DELAY = 600;

        private ZennerelEmitter _emitter;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.BlindingSmoke);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("set off the smoke");

            // Without the container the trap works without particles.
            GameObject container = GOManager.GetChildByName(Clip, "ParticlesEmitterContainer");
            if (container != null)
            {
                _emitter = GOManager.GetChildByName(container, "ParticlesEmitter").GetComponent<ZennerelEmitter>();
            }
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            if (_emitter != null)
            {
                _emitter.PlayEmitter();
            }
            AddTimer(5, ApplySmoke, false);
            AddTimer(DISARM_DELAY, Disarm);
        }

        private void ApplySmoke()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void Disarm()
        {
            // Also ends the smoke effect.
            DeleteTimers();
            Active.SetActive(false);
            Used.SetActive(true);
            if (_emitter != null)
            {
                _emitter.StopEmitter();
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
