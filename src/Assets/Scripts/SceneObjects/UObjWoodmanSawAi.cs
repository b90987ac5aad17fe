using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Woodman's chainsaw left lying about. With a victim in reach the player saws at once, around
    /// TriggerPivot; the saw is then spent.
    /// </summary>
    public class UObjWoodmanSawAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.Saw);
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("sawed"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("use the saw");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            // Without a victim the saw is reset and the player says so.
            if (!IsAvailableVictim())
            {
                return;
            }

            DeleteTimers();
            Normal.SetActive(false);
            Used.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            DamageController.PlayDamageInPosition(TriggerPivot.transform.position, _weapon);
            AudioController.Instance.PlayAudio(AudioController.Instance.S_USE_SAW, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_USE_SAW, Clip.transform.position, 150, 50, Clip);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
