using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Saw the player switches on. It runs (Active) for STANDART_DELAY, then saws the first live
    /// person other than the player who comes near and stops (Used).
    /// </summary>
    public class UObjSawAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.Saw);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("sawed"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("start the saw");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_USE_SAW, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_USE_SAW, Clip.transform.position, 150, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess);
        }

        private void LaunchSearchVictimProcess()
        {
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(InflictDamage);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        private void InflictDamage()
        {
            Used.SetActive(true);
            Active.SetActive(false);
            DeleteTimers();
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
