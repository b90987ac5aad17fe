using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// High window the player throws a person (or a carried body) out of. The victim screams and
    /// falls, the body is hidden shortly after, and the window can be used again after
    /// RELOAD_TIME.
    /// </summary>
    public class UObjVegasWindow : UObjectBase
    {
        public const int RELOAD_TIME = 200;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 25;
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("person is falling"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("throw person out of the window");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Used.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            // A miss resets the window at once.
            if (!CheckVictimBetweenPlayerAndTrapAndInflictDamage())
            {
                return;
            }

            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetFallingVictimScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetFallingVictimScream(), Clip.transform.position, 100f, 50f);
            }
            AddTimer(20, HideVictimBody);
            AddTimer(RELOAD_TIME, Reset);
        }

        private void HideVictimBody()
        {
            if (_weapon.LastVictim != null)
            {
                _weapon.LastVictim.BaseAiComp.HideBody();
            }
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
