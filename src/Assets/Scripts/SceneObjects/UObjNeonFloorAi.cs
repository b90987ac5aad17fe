/*
 * Turns a neon dance floor into a timed trap that the player sets off, shutting the floor down and
 * hitting everyone within range with the FireInRooms weapon. Use calls Activate, which turns off
 * the neon floor controller, shows the Active visual and the timer sign, and starts two timers.
 * One timer repeatedly deals damage, and the other calls Finish after DELAY. Finish shows the Used
 * visual, deletes all timers, which ends the damage, and hides the timer sign.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.Objects.NeonDancefloor;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjNeonFloorAi : UObjectBase
    {
        private const int DELAY = 150;

        public UObjNeonFloorAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.FireInRooms, Vector2.zero);

            // With a radius of 70 and SingleTarget set to false, each damage pass can hit several
            // NPCs at once.
            _weapon.Radius = 70;
            _weapon.SingleTarget = false;

            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);

            SearchMask = 6656;

            StatusBarText = Lang.Transl("undermine dance floor");

            SetScoreOnKill(23, Lang.Transl("explosion"));
            
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());
        }

        public override void Use()
        {
            base.Use();

            HighLight.SetActive(false);
            
            Activate();
        }

        private void Activate()
        {
            // TurnOff is a static call with true, so it acts on the dance floor controller as a
            // whole, not on this object.
            NeonDfController.TurnOff(true);

            Normal.SetActive(false);
            Active.SetActive(true);

            AddTimer(DELAY, Finish, true);
            // The damage timer runs repeatedly until Finish deletes the timers. Anyone who steps
            // onto the floor during the delay can still be hit.
            AddTimer(5, InflictDamage, false);
            
            // The forced timer-sign animation replaces the target sign while the trap counts down,
            // and Finish removes it.
            ShowForcedUObjTypeAnimation(UObjTypeAnimationE.UObjTimerSign.ToString());
        }

        private void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);
        }

        private void Finish()
        {
            Used.SetActive(true);
            Active.SetActive(false);
            DeleteTimers();
            
            HideForcedUObjTypeAnimation();
        }
        
        void OnDestroy()
        {
            Destruct();
        }
    }
}
