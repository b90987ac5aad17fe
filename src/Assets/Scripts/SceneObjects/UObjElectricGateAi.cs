using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Gate the player puts under current. While it is live (Active) it hits everyone near it every
    /// REFRESH_DAMAGE steps; after LIVE_TIME it goes dead and stays Used.
    /// </summary>
    public class UObjElectricGateAi : UObjectBase
    {
        private const int REFRESH_DAMAGE = 5;
        private const int LIVE_TIME = 600;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.InflictDamage);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("electrocuted"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("turn on the current");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            AudioController.Instance.PlayAudio(AudioController.Instance.S_ELECTRICITY, AudioController.ChannelTypeE.Effects, true);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_ELECTRICITY, Clip.transform.position, 100, 50, Clip);
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
            AddTimer(REFRESH_DAMAGE, InflictDamage, false);
            AddTimer(LIVE_TIME, Disarm);
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void Disarm()
        {
            // Also ends the repeated damage.
            DeleteTimers();
            Active.SetActive(false);
            Used.SetActive(true);
            AudioController.Instance.StopAudio(AudioController.Instance.S_ELECTRICITY);
            HideForcedUObjTypeAnimation();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
