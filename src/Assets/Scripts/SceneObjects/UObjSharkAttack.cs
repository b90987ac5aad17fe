using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Shark water the player throws a person (or a carried body) into. The shark (Active) bites,
    /// the body is hidden shortly after, and the spot resets after RELOAD_TIME.
    /// </summary>
    public class UObjSharkAttack : UObjectBase
    {
        public const int RELOAD_TIME = 100;

        private tk2dSpriteAnimator _sharkAnimator;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.SoundString = AudioController.Instance.S_SHARK_ATTACK;
            _weapon.Radius = 25;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("shark attack"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("feed the shark");
            _sharkAnimator = Active.GetComponent<tk2dSpriteAnimator>();
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            // A miss resets the spot at once.
            if (!CheckVictimBetweenPlayerAndTrapAndInflictDamage())
            {
                return;
            }

            Active.SetActive(true);
            if (_sharkAnimator != null)
            {
                _sharkAnimator.Play();
            }
            AddTimer(20, HideVictimBody);
        }

        private void HideVictimBody()
        {
            if (_weapon.LastVictim != null)
            {
                _weapon.LastVictim.BaseAiComp.HideBody();
            }
            AddTimer(RELOAD_TIME, Reset);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
