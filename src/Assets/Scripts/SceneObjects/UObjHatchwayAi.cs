using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// Hatch the player throws a person (or a carried body) into. The victim between the player
    /// and the hatch falls in and the body is hidden; a miss resets the hatch at once, a hit after
    /// RELOAD_TIME.
    /// </summary>
    public class UObjHatchwayAi : UObjectBase
    {
        public const int RELOAD_TIME = 700;

        public override void Init(GameObject clip)
        {
            base.Init(clip);
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody);
            _weapon.Radius = 25;
            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);
            SearchMask = 6656;
            SetScoreOnKill(23, Lang.Transl("kill and hide"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
            StatusBarText = Lang.Transl("throw person into the hatch");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Used.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());
            if (!CheckVictimBetweenPlayerAndTrapAndInflictDamage())
            {
                return;
            }
            PlayUseActiveSound();
            AddTimer(RELOAD_TIME, Reset);
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
