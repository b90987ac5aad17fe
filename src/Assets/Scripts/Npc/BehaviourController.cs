using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Weapons;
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
        /// target, the call tree phones the police, the report tree runs to the cop and points at
        /// the killer, the run-away tree runs from the crime, the aggressive witness hits its
        /// target, the dance watcher comes to watch the player dance. A step is dropped once the
        /// NPC runs another tree or is stopped. The game sets a tree's variables right after
        /// starting it, so the trees that read one begin a tick later.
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
                Later(ai, behavior, WIN_DANCE_FRAMES, (a, b) =>
                {
                    // Unless a message (score, dead, busted) is already up.
                    if (!GameController.Instance.GameMessageTriggered)
                        GameController.Instance.ShowMessage(GameController.ShowMessageE.Score);
                });
            }
            else if (behavior.name == TreeBehE.ArrestTargetBeh.ToString())
            {
                // ChangeCopCurrTarget names the one to arrest right after starting the tree.
                Later(ai, behavior, 1, ArrestTarget);
            }
            else if (behavior.name == TreeBehE.CallCopsBeh.ToString())
            {
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Talk);
                Debug.Log(npc.GetNpcCompsData().Clip.name + " calls the police");
                Later(ai, behavior, CALL_FRAMES, (a, b) =>
                {
                    ai.CallCopAct();
                    Debug.Log(npc.GetNpcCompsData().Clip.name + " called the police; police on the way: " + NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay());
                    LoadAndRunTree(ai, TreeBehE.DefaultForAllBeh);
                });
            }
            else if (behavior.name == TreeBehE.RuntoReportForCop.ToString())
            {
                Later(ai, behavior, 1, RunToReportKiller);
            }
            else if (behavior.name == TreeBehE.AggressiveWitness.ToString())
            {
                Later(ai, behavior, 1, AttackTarget);
            }
            else if (behavior.name == TreeBehE.RunAwayFromCrimeBeh.ToString())
            {
                RunAwayFromCrime(ai, behavior);
            }
            else if (behavior.name == TreeBehE.DanceWatcherBeh.ToString())
            {
                WatchDance(ai, behavior);
            }
        }

        /// <summary>
        /// The NPC the game put in the tree's variable (a list holding one NPC's AI), or null.
        /// </summary>
        private static NpcBase TreeVariableNpc(NpcBaseAi ai, string name)
        {
            SharedVariable variable = ai.BehaviourTree.GetVariable(name);
            var list = variable != null ? variable.GetValue() as List<NpcBaseAi> : null;
            return list != null && list.Count > 0 && list[0] != null ? list[0].Npc : null;
        }

        /// <summary>
        /// The witness runs to the cop and points at the killer; that hands the killer to the cop
        /// (CallCopAct: with a cop on the scene the cop's arrest tree starts, unless the killer is
        /// already the one the police arrest). While the police are still on the way the witness
        /// waits for the cop.
        /// </summary>
        private static void RunToReportKiller(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            NpcBase killer = TreeVariableNpc(ai, "Killer");
            if (killer == null || killer.GetNpcCompsData().Clip == null)
            {
                return;
            }
            NpcBase cop = NpcController.GetCop();
            if (cop == null)
            {
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                Later(ai, behavior, STAY_FRAMES, RunToReportKiller);
                return;
            }
            string name = npc.GetNpcCompsData().Clip.name;
            Debug.Log(name + " runs to " + cop.GetNpcCompsData().Clip.name + " to report " + killer.GetNpcCompsData().Clip.name);
            npc.SetCurrSpeed(NpcParamsData.SpeedE.Run);
            GoTo(ai, behavior, cop.GetNpcCompsData().Clip, true, () =>
            {
                Debug.Log(name + " points at " + killer.GetNpcCompsData().Clip.name);
                NpcController.PointFingerToKiller(npc, killer);
                ai.CallCopAct();
            });
        }

        /// <summary>
        /// The witness runs at its target and hits it, and only it, with its own weapon (an NPC's
        /// fist stuns) when in reach: the hit lands on the attack clip's event, as the player's
        /// does. Then it goes back to the shared default tree.
        /// </summary>
        private static void AttackTarget(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            NpcBase target = TreeVariableNpc(ai, "Target");
            if (target == null || target.GetNpcCompsData().Clip == null || target.StatusData.IsDead)
            {
                return;
            }
            string name = npc.GetNpcCompsData().Clip.name;
            Debug.Log(name + " attacks " + target.GetNpcCompsData().Clip.name);
            npc.SetCurrSpeed(NpcParamsData.SpeedE.Run);
            GoTo(ai, behavior, target.GetNpcCompsData().Clip, true, () =>
            {
                tk2dSpriteAnimator animator = npc.GetNpcCompsData().AnimatorComp;
                ai.PointToTarget(target);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Attack);
                animator.AnimationEventTriggered = (a, b, c) =>
                {
                    animator.AnimationEventTriggered = null;
                    AudioController.Instance.PlayAudio(npc.CurrWeapon.SoundString, AudioController.ChannelTypeE.Weapons);
                    bool hit = DamageController.CanReachNpc(npc, target) && DamageController.AddDamageToNpc(target, npc.CurrWeapon);
                    Debug.Log(name + (hit ? " hits " : " misses ") + target.GetNpcCompsData().Clip.name);
                };
                animator.AnimationCompleted = (a, b) =>
                {
                    animator.AnimationCompleted = null;
                    if (!IsRunning(ai, behavior)) return;
                    npc.SetCurrSpeed(NpcParamsData.SpeedE.Walk);
                    ai.LaunchDefaultForAllBeh();
                };
            });
        }

        /// <summary>
        /// The NPC runs from the crime to a free target in another area (in a level of one area, to
        /// the free target farthest from where it stands), stays there, then goes back to the
        /// shared default tree.
        /// </summary>
        private static void RunAwayFromCrime(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            Vector3 from = npc.GetNpcCompsData().Clip.transform.position;
            TargetController.ReleaseTarget(npc, npc.GetCurrentTarget());
            if (!NpcController.SetNpcAnotherAreaTarget(npc, true))
            {
                TargetMono farthest = TargetController.GetUnbusyTargetsList()
                    .OrderByDescending(t => Vector2.Distance(t.transform.position, from)).FirstOrDefault();
                if (farthest == null)
                {
                    return;
                }
                TargetController.SetTargetNpc(farthest, npc);
            }
            TargetMono target = npc.GetCurrentTarget();
            string name = npc.GetNpcCompsData().Clip.name;
            Debug.Log(name + " runs away from the crime to " + target.name);
            npc.SetCurrSpeed(NpcParamsData.SpeedE.Run);
            GoTo(ai, behavior, target.gameObject, false, () =>
            {
                Debug.Log(name + " ran away to " + target.name + " " + npc.GetNpcCompsData().Clip.transform.position);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                Later(ai, behavior, STAY_FRAMES, (a, b) =>
                {
                    npc.SetCurrSpeed(NpcParamsData.SpeedE.Walk);
                    ai.LaunchDefaultForAllBeh();
                });
            });
        }

        /// <summary>
        /// The one the player's dance summoned walks up to the dancer, watches a while and goes
        /// back to the default tree.
        /// </summary>
        private static void WatchDance(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            NpcBase dancer = NpcController.GetPlayer();
            if (dancer == null || dancer.GetNpcCompsData().Clip == null)
            {
                return;
            }
            string name = npc.GetNpcCompsData().Clip.name;
            Debug.Log(name + " comes to watch " + dancer.GetNpcCompsData().Clip.name + " dance");
            GiveWalkingSpeedIfStopped(npc);
            GoTo(ai, behavior, dancer.GetNpcCompsData().Clip, true, () =>
            {
                ai.PointToTarget(dancer);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                Debug.Log(name + " watches " + dancer.GetNpcCompsData().Clip.name + " dance");
                Later(ai, behavior, STAY_FRAMES, (a, b) => a.LaunchDefaultForAllBeh());
            });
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
            Debug.Log(npc.GetNpcCompsData().Clip.name + " goes to arrest " + target.GetNpcCompsData().Clip.name);
            GoTo(ai, behavior, target.GetNpcCompsData().Clip, true, () =>
            {
                ai.PrepareForArrestNpcAct();
                ai.ArrestAttack(() =>
                {
                    // Once: Destruct clears the Face.
                    if (target.StatusData.IsArrested && target.Face != null && target.BaseAiComp != null) target.BaseAiComp.DriveAwayInCarAct();
                });
            });
        }

        private static void WalkToRandomTarget(NpcBaseAi ai, ExternalBehavior behavior)
        {
            NpcBase npc = ai.Npc;
            TargetController.ReleaseTarget(npc, npc.GetCurrentTarget());
            if (!NpcController.SetNpcRandomTarget(npc))
            {
                Later(ai, behavior, STAY_FRAMES, WalkToRandomTarget);
                return;
            }
            TargetMono target = npc.GetCurrentTarget();
            GiveWalkingSpeedIfStopped(npc);
            GoTo(ai, behavior, target.gameObject, false, () =>
            {
                Debug.Log(npc.GetNpcCompsData().Clip.name + " walked to " + target.name + " " + npc.GetNpcCompsData().Clip.transform.position);
                npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                Later(ai, behavior, STAY_FRAMES, WalkToRandomTarget);
            });
        }

        /// <summary>
        /// StopAllChains (a call, pointing) leaves the NPC with no speed.
        /// </summary>
        private static void GiveWalkingSpeedIfStopped(NpcBase npc)
        {
            if (npc.GetNpcCompsData().AiPathScript.Speed == 0) npc.SetCurrSpeed(NpcParamsData.SpeedE.Walk);
        }

        /// <summary>
        /// The NPC walks to the object at the speed it has (following it if chase), and arrives
        /// unless it runs another tree by then.
        /// </summary>
        private static void GoTo(NpcBaseAi ai, ExternalBehavior behavior, GameObject target, bool chase, System.Action arrived)
        {
            ai.Npc.SetDynamicTarget(target);
            ai.Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);
            ai.Npc.GoToDynamicTarget(() => { if (IsRunning(ai, behavior)) arrived(); }, chase);
        }

        /// <summary>
        /// Takes the step after so many frames, unless the NPC runs another tree by then.
        /// </summary>
        private static void Later(NpcBaseAi ai, ExternalBehavior behavior, int frames, System.Action<NpcBaseAi, ExternalBehavior> step)
        {
            ai.Npc.AddTimer(frames, () => { if (IsRunning(ai, behavior)) step(ai, behavior); });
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
