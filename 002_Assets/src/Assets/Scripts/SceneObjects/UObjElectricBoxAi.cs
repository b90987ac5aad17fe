using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Electric box the player damages. It sparks for STANDART_DELAY, then the first live person
    /// other than the player who comes near makes it short out: the weapon leaves an electrified
    /// floor pool (ElectricitySlickInst) that kills whoever stands in it.
    /// </summary>
    public class UObjElectricBoxAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillElectricWithWaterSpot);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("electrocuted"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("mar electric box");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            // The crackle loops until ShortCircuit stops it.
            AudioController.Instance.PlayAudio(AudioController.Instance.S_ELECTRICITY, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_ELECTRICITY, Clip.transform.position, 100, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjExplosionTimerSign.ToString());
            AddTimer(STANDART_DELAY, LaunchSearchVictimProcess);
        }

        private void LaunchSearchVictimProcess()
        {
            DeleteTimers();
            ObjectIdMask.Add(NpcController.GetPlayerId());
            OnLiveNearbyList.Add(ShortCircuit);
            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        private void ShortCircuit()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            Active.SetActive(false);
            DeleteTimers();
            AudioController.Instance.StopAudio(AudioController.Instance.S_ELECTRICITY);
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
