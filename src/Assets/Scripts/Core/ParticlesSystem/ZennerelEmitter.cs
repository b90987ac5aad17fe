using System;
using UnityEngine;

namespace Assets.Scripts.Core.ParticlesSystem
{
    /// <summary>
    /// Particle emitter. PlayEmitter starts an emission that lasts Duration fixed frames (or, with
    /// Loop, until StopEmitter); when the emission ends OnStopAction fires, and when the last
    /// particles have lived out their life (Data.ParticleLife, in frames) OnClearParticlesAction
    /// fires. The particles themselves are art and are not drawn. Like a Unity component, the
    /// emitter only runs while its object is active.
    /// </summary>
    public class ZennerelEmitter : MonoBehaviour
    {
        public ParticleData Data = new ParticleData();
        public bool Loop = false;
        public int Duration = 30;

        public Action OnStopAction;
        public Action OnClearParticlesAction;

        private bool _isEmitting;
        private int _emitLeft;
        private int _clearLeft = -1;

        public void PlayEmitter()
        {
            _isEmitting = true;
            _emitLeft = Duration;
            _clearLeft = -1;
        }

        public void StopEmitter()
        {
            if (_isEmitting)
            {
                EndEmission();
            }
        }

        /// <summary>
        /// Mirrors the emission for an owner that faces left (true) or right (false).
        /// </summary>
        public void FlipParams(bool flipped)
        {
            if (Data != null)
            {
                Data.Fliped = flipped;
            }
        }

        private void FixedUpdate()
        {
            if (_isEmitting)
            {
                if (!Loop && --_emitLeft <= 0)
                {
                    EndEmission();
                }
                return;
            }
            if (_clearLeft < 0)
            {
                return;
            }
            if (--_clearLeft <= 0)
            {
                _clearLeft = -1;
                if (OnClearParticlesAction != null)
                {
                    OnClearParticlesAction();
                }
            }
        }

        private void EndEmission()
        {
            _isEmitting = false;
            _clearLeft = Mathf.Max(1, ParticleLifeFrames());
            if (OnStopAction != null)
            {
                OnStopAction();
            }
        }

        private int ParticleLifeFrames()
        {
            if (Data == null)
            {
                return 1;
            }
            if (Data.ParticleLifeType == ParticleData.ParticleLifeE.Random)
            {
                return Mathf.CeilToInt(Mathf.Max(Data.ParticleLife.x, Data.ParticleLife.y));
            }
            return Mathf.CeilToInt(Data.ParticleLife.x);
        }
    }
}
