using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Campfire the player throws a person (or a carried body) into. The victim burns screaming,
    /// the people around run from the fire, and the body is hidden shortly after. The fire keeps
    /// burning and can be used again after RELOAD_TIME.
    /// </summary>
    public class UObjCampfireAi : UObjectBase
    {
        private const int RELOAD_TIME = 200;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 26;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("burned"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("throw person on fire");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            // A miss resets the fire at once.
            if (!CheckVictimBetweenPlayerAndTrapAndInflictDamage())
            {
                return;
            }

            if (_weapon.LastVictim != null)
            {
                AudioController.Instance.PlayAudio(_weapon.LastVictim.GetBurningVictimScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(_weapon.LastVictim.GetBurningVictimScream(), Clip.transform.position, 100, 50);
                LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromCrimeBeh, 40);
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
