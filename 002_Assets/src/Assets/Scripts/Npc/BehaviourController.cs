using BehaviorDesigner.Runtime;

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
