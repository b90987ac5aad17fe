using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Hiding place for bodies (a bin, a box). The player puts the carried body in: it is lowered
    /// and hidden, and the place takes any number of bodies. Without a carried body Use does
    /// nothing.
    /// </summary>
    public class UObjHideBodyAi : UObjectBase
    {
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.HideBody);
            SetInfinityAmmount();
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            StatusBarText = Lang.Transl("hide body");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            NpcBase player = NpcController.GetPlayer();
            if (player.StatusData.CarriedBody == null)
            {
                return;
            }
            player.BaseAiComp.LieDownBodyAndHide(OnBodyHidden);
        }

        /// <summary>
        /// Runs at the player's animation event, when the body has been hidden.
        /// </summary>
        private void OnBodyHidden()
        {
            AudioController.Instance.PlayAudio(AudioController.Instance.S_BOX_COVER, AudioController.ChannelTypeE.Effects);
            AudioController.Instance.SetSoundProps(AudioController.Instance.S_BOX_COVER, Clip.transform.position, 100f, 50f, Clip);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
