using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Swamp creature the player feeds a person (or a carried body) to. It rises (Active) and
    /// drags the victim down; when its animation ends it sinks back and waits for the next one.
    /// </summary>
    public class UObjSwampManAi : UObjectBase
    {
        private tk2dSpriteAnimator _animActive;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _animActive = Active.GetComponent<tk2dSpriteAnimator>();
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 40;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("swamp man"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("feed the swamp man");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            // A miss resets the creature at once.
            if (!CheckVictimBetweenPlayerAndTrapAndInflictDamage())
            {
                return;
            }

            Normal.SetActive(false);
            Active.SetActive(true);
            PlayUseActiveSound();
            _animActive.AnimationCompleted = (a, b) =>
            {
                _animActive.StopAndResetFrame();
                Reset();
            };
            _animActive.Play();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
