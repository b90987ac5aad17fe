using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    /// <summary>
    /// Runs and stops the NPCs' behaviour trees. Trees are Behavior Designer assets; a named tree
    /// comes from BehaviourFarm.
    /// </summary>
    public class BehaviourController
    {
        /// <summary>
        /// The shared trees, named as their assets.
        /// </summary>
        public enum TreeBehE
        {
            AggressiveWitness,
            ArrestTargetBeh,
            BikersRunToBikeRanch,
            CallCopsBeh,
            DanceWatcherBeh,
            DefaultForAllBeh,
            GoInRoomBeh,
            GoOutRoomBeh,
            ItemMerchantFinish,
            PlayerWinDanceBeh,
            RunAwayFromCrimeBeh,
            RunAwayFromPleopleHen,
            RuntoReportForCop,
            SuspiciousPanicBeh,
            UndeadBeh,
            ZombieLive
        }

        /// <summary>
        /// The tree is set and started at once, so the caller may set its variables right after.
        /// </summary>
        public static void LoadAndRunTree(NpcBaseAi ai, TreeBehE tree)
        {
            RunNewBehTree(ai, BehaviourFarm.GetBehaviour(tree));
        }

        /// <summary>
        /// Replaces the NPC's running tree with this one. Does nothing without an AI or a tree.
        /// </summary>
        public static void RunNewBehTree(NpcBaseAi ai, ExternalBehavior behavior)
        {
            if (ai == null || behavior == null)
            {
                return;
            }

            if (ai.BehaviourTree == null)
            {
                ai.BehaviourTree = ai.gameObject.GetComponent<BehaviorTree>() ?? ai.gameObject.AddComponent<BehaviorTree>();
                ai.BehaviourTree.StartWhenEnabled = false;
            }

            if (ai.Npc != null)
            {
                ai.Npc.AddLog("RunNewBehTree: " + behavior.name);
            }
            ai.BehaviourTree.DisableBehavior();
            ai.BehaviourTree.ExternalBehavior = behavior;
            ai.BehaviourTree.EnableBehavior();
        }

        /// <summary>
        /// Gives the NPC its tree component (before its AI's Init looks it up) and takes the
        /// steps of each tree the NPC runs when the tree reports its end.
        /// </summary>
        public static void Attach(NpcBaseAi ai)
        {
            BehaviorTree tree = ai.gameObject.GetComponent<BehaviorTree>() ?? ai.gameObject.AddComponent<BehaviorTree>();
            tree.OnBehaviorEnd += t => RunTreeTasks(ai, t.ExternalBehavior);
        }

        /// <summary>
        /// Frames a phone call and a stay at a target take.
        /// </summary>
        private const int CALL_FRAMES = 120;
        private const int STAY_FRAMES = 90;
        private const int WIN_DANCE_FRAMES = 180;

        /// <summary>
        /// The trees' tasks are assets and are not run here (the Behavior Designer stand-in ends a
        /// started tree at once). The steps of the trees that the level's rules wait on are taken
        /// in their place, through the AI's own acts: the default tree walks from target to
        /// target, the call tree phones the police. A step is dropped once the NPC runs another
        /// tree or is stopped.
        /// </summary>
        private static void RunTreeTasks(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            if (npc == null || behavior == null || npc.StatusData.IsDead)
            {
                return;
            }
            if (behavior.name == TreeBehE.DefaultForAllBeh.ToString())
            {
                WalkToRandomTarget(ai, behavior);
            }
            else if (behavior.name == TreeBehE.PlayerWinDanceBeh.ToString())
            {
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Dance);
                npc.AddTimer(WIN_DANCE_FRAMES, () =>
                {
                    // Unless a message (score, dead, busted) is already up.
                    if (IsRunning(ai, behavior) && !GameController.Instance.GameMessageTriggered)
                        GameController.Instance.ShowMessage(GameController.ShowMessageE.Score);
                });
            }
            else if (behavior.name == TreeBehE.ArrestTargetBeh.ToString())
            {
                ArrestTarget(ai, behavior);
            }
            else if (behavior.name == TreeBehE.CallCopsBeh.ToString())
            {
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Talk);
                Debug.Log(npc.GetNpcCompsData().Clip.name + " calls the police");
                npc.AddTimer(CALL_FRAMES, () =>
                {
                    if (!IsRunning(ai, behavior)) return;
                    ai.CallCopAct();
                    Debug.Log(npc.GetNpcCompsData().Clip.name + " called the police; police on the way: " + NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay());
                    LoadAndRunTree(ai, TreeBehE.DefaultForAllBeh);
                });
            }
        }

        private static bool IsRunning(NpcBaseAi ai, ExternalBehavior behavior)
        {
            return ai != null && ai.Npc != null && !ai.Npc.StatusData.IsDead && ai.BehaviourTree != null
                   && ai.BehaviourTree.ExternalBehavior == behavior
                   && ai.BehaviourTree.ExecutionStatus != BehaviorDesigner.Runtime.Tasks.TaskStatus.Inactive;
        }

        /// <summary>
        /// The cop runs to the one the police arrest, arrests them and the arrested one is driven
        /// away.
        /// </summary>
        private static void ArrestTarget(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            NpcBase target = GameController.Instance.PoliceArrestNpc;
            if (target == null || target.GetNpcCompsData().Clip == null)
            {
                return;
            }
            npc.SetDynamicTarget(target.GetNpcCompsData().Clip);
            npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
            npc.GoToDynamicTarget(() =>
            {
                if (!IsRunning(ai, behavior)) return;
                ai.PrepareForArrestNpcAct();
                ai.ArrestAttack(() =>
                {
                    // Once: Destruct clears the Face.
                    if (target.StatusData.IsArrested && target.Face != null && target.BaseAiComp != null) target.BaseAiComp.DriveAwayInCarAct();
                });
            }, true);
        }

        private static void WalkToRandomTarget(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            TargetController.ReleaseTarget(npc, npc.GetCurrentTarget());
            if (!NpcController.SetNpcRandomTarget(npc))
            {
                npc.AddTimer(STAY_FRAMES, () => { if (IsRunning(ai, behavior)) WalkToRandomTarget(ai, behavior); });
                return;
            }
            TargetMono target = npc.GetCurrentTarget();
            npc.SetDynamicTarget(target.gameObject);
            npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
            npc.GoToDynamicTarget(() =>
            {
                if (!IsRunning(ai, behavior)) return;
                Debug.Log(npc.GetNpcCompsData().Clip.name + " walked to " + target.name + " " + npc.GetNpcCompsData().Clip.transform.position);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                npc.AddTimer(STAY_FRAMES, () => { if (IsRunning(ai, behavior)) WalkToRandomTarget(ai, behavior); });
            }, false);
        }

        /// <summary>
        /// Stops the tree and keeps it set, so that NpcBase does not start the default tree in its
        /// place; a later RunNewBehTree or LaunchDefaultBeh starts one again.
        /// </summary>
        public static void StopBehavior(BehaviorTree behaviorTree)
        {
            if (behaviorTree == null)
            {
                return;
            }
            behaviorTree.DisableBehavior();
        }
    }
}
