using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Stun bomb with a timer. Use arms it: it beeps for STANDART_DELAY, then its blast stuns
    /// everyone within the GroupStunning radius.
    /// </summary>
    public class UObjStunningBombTimerAi : UObjectBase
    {
        private ZennerelEmitter _emitter;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.GroupStunning);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("set the timer");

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
            // The beep loops until Explosion stops it.
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BOMB_BEEP, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BOMB_BEEP, Clip.transform.position, 100, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            DeleteTimers();
            AddTimer(STANDART_DELAY, Explosion);
        }

        private void Explosion()
        {
            Active.SetActive(false);
            Used.SetActive(true);
            AudioController.Instance.StopAudio(AudioController.Instance.S_BOMB_BEEP);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_EXPLOSION, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_EXPLOSION, Clip.transform.position, 150, 50);
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
            if (_emitter != null)
            {
                _emitter.PlayEmitter();
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
