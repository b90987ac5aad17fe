/*
 * Turns a scene object into a one-shot trap for the KillAndHideBodyAfterFallAndCarriedBody weapon,
 * which the player can fire or which can be armed to fire at the next living thing that comes
 * near. Init builds the weapon and starts a timer that looks for the player. Use fires the weapon
 * and then schedules Reload to restore the Normal visual and re-enable the object.
 * LaunchSearchVictimProcess instead replaces the timers with a search for any living object, and
 * the first one found calls InflictDamage.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Weapons;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    public class UObjKillAndHideBodyAfterFallAi : UObjectBase
    {
        public const int RELOAD_TIME = 700;

        public UObjKillAndHideBodyAfterFallAi()
            : base()
        { }

        public override void Init(GameObject clip)
        {
            base.Init(clip);

            // The weapon is placed at Vector2.zero because InflictDamage passes the clip's world
            // position to the damage call each time.
            _weapon = new Weapon(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody,
                Vector2.zero);

            AddTimer(RefreshRateSearch, SearchPlayerInRange, false);

            SearchMask = 6656;

            SetScoreOnKill(23, Lang.Transl("kill and hide"));

            StatusBarText = Lang.Transl("throw person");
        }

        public override void Use()
        {
            base.Use();
            
            HighLight.SetActive(false);
            
            // The player's id goes into the weapon's MaskId before the damage is dealt, so the
            // masks set up by this call are already in place when InflictDamage runs.
            _weapon.MaskId.Add(NpcController.GetPlayerId());

            InflictDamage();

            // Reload runs RELOAD_TIME after the shot, and InflictDamage has already deleted every
            // other timer.
            AddTimer(RELOAD_TIME, Reload, true);
        }

        public void LaunchSearchVictimProcess()
        {
            Debug.Log("LaunchSearchVictimProcess");

            // The running player search is removed first, so only the any-live search added below
            // can trigger the trap.
            DeleteTimers();

            ObjectIdMask.Add(NpcController.GetPlayerId());

            // InflictDamage is registered as a callback for a nearby living object, and the search
            // timer started next is what invokes it.
            OnLiveNearbyList.Add(InflictDamage);

            AddTimer(RefreshRateSearch, SearchAnyLiveInRange, false);
        }

        public void InflictDamage()
        {
            Debug.Log("InflictDamage"+ _weapon.WeaponType);

            Used.SetActive(true);
            Normal.SetActive(false);
            
            // Deleting the timers here stops whichever search fired this call, so the trap cannot
            // fire twice before it is reactivated.
            DeleteTimers();
            
            DamageController.PlayDamageInPosition(Clip.transform.position, _weapon);
        }

        private void Reload()
        {
            Debug.Log("Reload");
            
            Normal.SetActive(true);
            Used.SetActive(false);

            Reactivate();
        }

        void OnDestroy()
        {
            Destruct();
        }
    }
}
