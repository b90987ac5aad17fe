/*
 * Runs a fire that switches itself on as soon as it is set up and scares NPCs away for a limited
 * time. Init calls Use, which shows the Active sprite and starts two timers. The timer of 10 runs
 * FrightenPeople, and the other calls Disarm after DISARM_DELAY. Disarm shows the Used sprite and
 * deletes the timers, which ends the frightening.
 */
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.Controllers.Npc;
using UnityEngine;


namespace Assets.Scripts.SceneObjects
{
    public class UObjFrightenFireAi : UObjectBase
    {
        private const int DISARM_DELAY = 1200;
        private GameObject particlesEmitter;
        
        public override void Init(GameObject clip)
        {
            base.Init(clip);
            // A knife weapon with radius 0 is created, and no code here uses it to damage anyone.
            _weapon = new Weapons.Weapon(Weapons.Weapon.WeaponTypeE.Knife, new Vector2());
            _weapon.Radius = 0;
            particlesEmitter = GOManager.GetChildByName(Clip, "ParticlesEmitter");
            // The trap is used immediately, so it is active from the moment it is initialised.
            Use();
        }

        public override void Use()
        {
            base.Use();
            Activate();
        }

        public void Activate()
        {
            Used.SetActive(false);
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(true);

            AddTimer(10, FrightenPeople, false);
            AddTimer(DISARM_DELAY, Disarm, true);
        }

        private void FrightenPeople()
        {
             // Only NPCs that are not the player and not alerted, static, dead or special are
             // chosen. NPCs already running the RunAwayFromPleopleHen behaviour tree are skipped
             // so their fleeing is not replaced. The remaining NPCs are switched to
             // RunAwayFromCrimeBeh with a value of 40.
             var npcList = NpcController.GetNpcList().Where(npc => !npc.StatusData.IsPlayer && !npc.StatusData.IsAlerted && !npc.StatusData.IsStatic && !npc.StatusData.IsDead && !npc.StatusData.IsSpecial && npc.BaseAiComp.BehaviourTree.ExternalBehavior.name != "RunAwayFromPleopleHen").ToList();
             LaunchNewBeheviourToNpcList(BehaviourController.TreeBehE.RunAwayFromCrimeBeh, 40, npcList);
        }

        private void Disarm()
        {
            HighLight.SetActive(false);
            Normal.SetActive(false);
            Active.SetActive(false);
            Used.SetActive(true);
            // Deleting the timers stops FrightenPeople from running again after the fire goes out.
            DeleteTimers();
        }

        private void OnDestroy()
        {
            Destruct();
        }
    }
}
