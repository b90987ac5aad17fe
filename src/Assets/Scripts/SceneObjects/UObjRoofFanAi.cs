using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Npc;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjRoofFanAi : UObjectBase
    {
        public const int RELOAD_TIME = 100;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 25;
            _weapon.SoundString = AudioController.Instance.S_ROOF_FAN;
            SearchMask = 6656;
            StatusBarText = Lang.Transl("throw person on fan");
            SetScoreOnKill(23,
                Lang.Transl("person is sliced"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            InflictDamage();
        }

        public void InflictDamage()
        {
            Used.SetActive(true);
            Normal.SetActive(false);
            // False means no victim was found between the player and the fan. The same base call
            // also applies the damage.
            var victim = CheckVictimBetweenPlayerAndTrapAndInflictDamage();
            if (!victim)
            {
                Reset();
                return;
            }

            // Any earlier timer is cleared so that only LaunchAnimation is pending.
            DeleteTimers();
            AddTimer(20, LaunchAnimation, true);
            // A victim can be found here while the weapon still has no LastVictim; in that case
            // the trap resets and the player gets the hint.
            if ((_weapon.LastVictim) == null)
            {
                Reset();
                NpcController.GetPlayer().GetDialogController()
                    .ShowDialogTextAndRemoveOnTimer(Lang.Transl("I need a victim"));
            }
        }

        private void Reload()
        {
            Normal.SetActive(true);
            Used.SetActive(false);
            Reset();
        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void LaunchAnimation()
        {
            if (_weapon.LastVictim != null)
            {
                _weapon.LastVictim.BaseAiComp.HideBody();
            }
            // Normal and Used are set again, because Reset may have run in the meantime.
            Normal.SetActive(false);
            Used.SetActive(true);
        }
    }
}
