using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Gas valve the player opens. The gas hisses for STANDART_DELAY, then the first live person
    /// other than the player who comes near sets off a gas explosion. The electric box works the
    /// same way with its own weapon, texts and sound.
    /// </summary>
    public class UObjGasAi : UObjectBase
    {
        protected virtual Weapon.WeaponTypeE WeaponType
        {
            get { return Weapon.WeaponTypeE.GasExplosion; }
        }

        protected virtual string KillText
        {
            get { return Lang.Transl("explosion"); }
        }

        protected virtual string UseText
        {
            get { return Lang.Transl("open gas"); }
        }

        /// <summary>
        /// Loops from the use until the blast stops it.
        /// </summary>
        protected virtual string[] LoopSound
        {
            get { return AudioController.Instance.S_GAS; }
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(WeaponType);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, KillText);
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = UseText;
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            AudioController.Instance.PlayAudio(LoopSound, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(LoopSound, Clip.transform.position, 100, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess);
        }

        private void LaunchSearchVictimProcess()
        {
            // Drops the player search before the victim search starts.
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(Explosion);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        private void Explosion()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            Active.SetActive(false);
            DeleteTimers();
            AudioController.Instance.StopAudio(LoopSound);
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
