/*
 * Tortures a single NPC standing right at the device. Init sets up a single-target damage weapon
 * of radius 5 and a kill score of 23 labelled "tortured". Use masks out the player and, if a
 * victim is available, registers SetSpecialDead for kills and calls InflictDamage. InflictDamage
 * hits once and leaves the device in its Used state with its timers deleted.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Weapons;
using Assets.Scripts.Npc;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjTorture : UObjectBase
    {
        public UObjTorture()
        {
        }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            _weapon = new Weapon(Weapon.WeaponTypeE.InflictDamage, Vector2.zero);
            _weapon.Radius = 5;
            _weapon.SingleTarget = true;

            SearchMask = 6656;

            SetScoreOnKill(23, Lang.Transl("tortured"));
            SetUObjTypeAnimation(UObjTypeAnimationE.UObjTargetSign.ToString());

            StatusBarText = Lang.Transl("start torture");
        }

        public override void Use()
        {
            base.Use();
            HighLight.SetActive(false);
            Active.SetActive(true);
            _weapon.MaskId.Add(NpcController.GetPlayerId());

            if (!IsAvailableVictim())
            {
                return;
            }

            // Registered before the hit so that the kill callback can mark the victim.
            _weapon.OnKillList.Add(SetSpecialDead);
            InflictDamage();
        }

        public void InflictDamage()
        {
            DamageController.PlayDamageInPosition(GetRaycastPosition(), _weapon);

            Used.SetActive(true);

            Normal.SetActive(false);
            Active.SetActive(false);

            DeleteTimers();
            // The used device replaces the normal one, so pathfinding is asked to rescan.
            TargetController.NeedRescanAstar();
        }

        private void OnDestroy()
        {
            Destruct();
        }

        private void SetSpecialDead()
        {
            // LastVictim is checked because the hit may not have reached anyone; a killed victim
            // is flagged IsSpecialDead.
            if (_weapon.LastVictim != null)
            {
                Debug.Log("_weapon.LastVictim" + _weapon.LastVictim.StatusData.IsSpecialDead);
                _weapon.LastVictim.StatusData.IsSpecialDead = true;
            }
        }
    }
}
