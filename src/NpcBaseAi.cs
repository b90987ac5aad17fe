/*
 * Runs one NPC's reactions as a component tied to an NpcBase: Init links the two both ways, and
 * SetupBehaviours installs and starts the first behaviour tree. Behaviour-tree actions then call
 * back into the public methods here. Spotting flows SearchBody → OnSpotedBody → SearchKiller →
 * ReactionOnKiller. That path either alerts bystanders and reports to a cop who is already
 * present, or switches this NPC into a call-police tree whose CallCopAct brings in a police car.
 * Carrying bodies keeps CarriedBody on the carrier and CarryingNpc on the body as a pair, and
 * finishes its work in animator event or completion callbacks. StopAllChains clears tasks, those
 * callbacks and timers, so it runs before most tree switches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Audio;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Game.AchievementController;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.RayCaster;
using Assets.Scripts.Core.TaskManager;
using Assets.Scripts.Item;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using BehaviorDesigner.Runtime;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using NpcController = Assets.Scripts.Controllers.Npc.NpcController;

[Serializable]
public class NpcBaseAi : MonoBehaviour
{
    /// <summary>
    /// The NPC this component drives. Init sets it and Destruct nulls it, so nearly every method
    /// assumes Init has run and Destruct has not.
    /// </summary>
    public NpcBase Npc;
    /// <summary>
    /// Animator on the "Message" child of the NPC's Face. It stays null when that child does not
    /// exist.
    /// </summary>
    protected tk2dSpriteAnimator MessageAnim;
    public BehaviorTree BehaviourTree;
    /// <summary>
    /// The tree that LaunchDefaultBeh and LaunchCurrTargetBeh fall back to. SetDefaultBeh replaces
    /// it, for example after BecomeZombie or BecomeUndead.
    /// </summary>
    public ExternalBehavior _defaultBehavior;
    /// <summary>
    /// The tree LaunchStartBeh reruns. SetupBehaviours makes it the start tree when one is given,
    /// and otherwise the default tree.
    /// </summary>
    public ExternalBehavior _startBehavior;
    /// <summary>
    /// StopAllChains and ComeOut clean it. Destruct cleans it, destructs it and nulls it.
    /// </summary>
    protected TaskExecutor TaskManager = new TaskExecutor();
    private NpcBase _aggressionTarget;
    /// <summary>
    /// The dialog line spoken when a body is found while police are already present or on the way.
    /// Init fills it once.
    /// </summary>
    private string _callOfficierString = string.Empty;

    /// <summary>
    /// Binds the component and the NPC both ways (Npc and Npc.BaseAiComp). It caches the message
    /// animator and the call-officer line, and picks up any BehaviorTree already on the GameObject
    /// so SetupBehaviours reuses it instead of adding a second one.
    /// </summary>
    public virtual void Init(NpcBase npc)
    {
        if (npc == null)
        {
            Debug.Log(gameObject.name);
        }

        Npc = npc;
        Npc.BaseAiComp = this;
        // The Message child is searched under the Face object, and a missing child is tolerated.
        var messageDot = GOManager.GetChildByName(Npc.Face.gameObject, "Message");
        if (messageDot != null)
        {
            MessageAnim = messageDot.GetComponent<tk2dSpriteAnimator>();
        }

        _callOfficierString = NpcController.GetNpcStartMessage();
        BehaviourTree = gameObject.GetComponent<BehaviorTree>();
    }

    /// <summary>
    /// Installs and starts the first tree. When startBeh is given, it runs startBeh and remembers
    /// it as the start tree. Otherwise the default tree runs and also serves as the start tree.
    /// When both are null, nothing starts. StartWhenEnabled is cleared at the end so that enabling
    /// the component later does not start the tree by itself.
    /// </summary>
    public void SetupBehaviours(ExternalBehavior startBeh, ExternalBehavior defaultBeh)
    {
        if (BehaviourTree == null)
        {
            BehaviourTree = gameObject.AddComponent<BehaviorTree>();
        }

        _defaultBehavior = defaultBeh;
        // The start tree defaults to the default tree, and the branch below overwrites it only
        // when startBeh is given.
        _startBehavior = _defaultBehavior;

        if (startBeh != null)
        {
            BehaviourTree.ExternalBehavior = startBeh;
            _startBehavior = startBeh;
            BehaviourTree.Start();
        }
        else if (_defaultBehavior != null)
        {
            BehaviourTree.ExternalBehavior = _defaultBehavior;
            BehaviourTree.Start();
        }

        BehaviourTree.StartWhenEnabled = false;
    }

    /// <summary>
    /// Timer callback scheduled by StartPointingTask. When there is no arrest target, or the target
    /// is already arrested, it waits a random 1 to 29 timer units (the int Random.Range excludes
    /// its upper bound). It then clears all chains and loads DefaultForAllBeh. While an arrest is
    /// still pending it does nothing, so the pointing pose stays.
    /// </summary>
    public void CheckIfStopPointing()
    {
        Npc.AddLog("CheckIfStopPointing");
        if (GameController.Instance.PoliceArrestNpc == null ||
            GameController.Instance.PoliceArrestNpc.StatusData.IsArrested)
        {
            Npc.AddTimer(UnityEngine.Random.Range(1, 30),
                () =>
                {
                    StopAllChains();
                    BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.DefaultForAllBeh);
                }, closeIfStopped: true);
        }
    }

    public void DefaultChain()
    {
    }

    /// <summary>
    /// Runs the tree attached to the current target when that target has one, and otherwise the
    /// default tree.
    /// </summary>
    public void LaunchCurrTargetBeh()
    {
        if (Npc.GetCurrentTarget() != null && Npc.GetCurrentTarget().BehTree != null)
        {
            BehaviourController.RunNewBehTree(this, Npc.GetCurrentTarget().BehTree);
        }
        else
        {
            BehaviourController.RunNewBehTree(this, _defaultBehavior);
        }
    }

    public void LaunchStartBeh()
    {
        BehaviourController.RunNewBehTree(this, _startBehavior);
    }

    public void LaunchDefaultBeh()
    {
        BehaviourController.RunNewBehTree(this, _defaultBehavior);
    }

    public void LaunchDefaultForAllBeh()
    {
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.DefaultForAllBeh);
    }

    /// <summary>
    /// Loads the zombie tree, then records BehaviourTree.ExternalBehavior, as it is after that
    /// load, as the new default. Later LaunchDefaultBeh calls therefore return to zombie behaviour.
    /// The flag changes make the NPC a killable creature that cannot be stunned, search bodies,
    /// guard or count as special. Removing melee immunity lets melee weapons affect it again.
    /// </summary>
    public void BecomeZombie()
    {
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.ZombieLive);
        SetDefaultBeh(BehaviourTree.ExternalBehavior);
        Npc.StatusData.IsStunable = false;
        Npc.StatusData.CanSearchBodies = false;
        Npc.StatusData.IsCreature = true;
        Npc.StatusData.IsBodyguard = false;
        Npc.StatusData.IsSpecial = false;
        Npc.StatusData.IsKillable = true;
        StatusEffectController.RemoveByTid(Npc, StatusEffectData.EffectTidE.MeleeWeaponsImmune);
    }

    /// <summary>
    /// Uses the same load-then-record pattern as BecomeZombie with the undead tree, but changes no
    /// status flags.
    /// </summary>
    public void BecomeUndead()
    {
        Npc.AddLog("BecomeUndead");
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.UndeadBeh);
        SetDefaultBeh(BehaviourTree.ExternalBehavior);
    }

    public void SetDefaultBeh(ExternalBehavior newBehavior)
    {
        _defaultBehavior = newBehavior;
    }

    /// <summary>
    /// Rebuilds SpotedBodyList from scratch on each call. It takes NPCs within the spot-bodies
    /// radius that can be found as bodies, skipping bodies already under investigation and the body
    /// the player carries while the player can carry undetected. Civilians react through
    /// OnSpotedBody. Cops either chase a player killer or queue the body for investigation. Last, a
    /// non-special NPC near a visible Ninja-type player reacts to the player as a killer.
    /// </summary>
    public void SearchBody()
    {
        if (!NpcStatusDataController.CompareToStatus(Npc, NpcStatusDataController.StatusE.CanSearchBodies))
        {
            return;
        }

        Npc.StatusData.SpotedBodyList.Clear();
        var playerCarriedBody = NpcController.GetPlayer().StatusData.CarriedBody;
        var playerCanCarryBodyUndetected = NpcController.GetPlayer().StatusData.CanCarryBodyUndetected;
        // Layer mask 512 is the same mask SearchKiller passes to its overlap sphere.
        var npcSearchedBodyList = NpcController.GetNearbyNpcList(Npc, Npc.ParamsData.GetSpotBodiesRadius(),
            NpcStatusDataController.StatusE.CanBeFoundAsBody, true, true, 512);

        foreach (var body in npcSearchedBodyList)
    {
            if (!body.StatusData.UnderInvestigation)
            {
                if (playerCanCarryBodyUndetected && playerCarriedBody == body)
                {
                    continue;
                }

                Npc.StatusData.SpotedBodyList.Add(body);
            }
        }

        // Cops and the player never reach OnSpotedBody. A player with spotted bodies falls through
        // both branches and does nothing here.
        if (Npc.StatusData.SpotedBodyList.Count > 0 && !Npc.StatusData.IsCop && !Npc.StatusData.IsPlayer)
        {
            OnSpotedBody(Npc.StatusData.SpotedBodyList);
        }
        else if (Npc.StatusData.IsCop && Npc.StatusData.SpotedBodyList.Count > 0)
        {
            foreach (var spotedBody in Npc.StatusData.SpotedBodyList)
            {
                // SearchKiller also writes this cop's SpotedKiller on each iteration, so the last
                // body checked decides the stored value.
                var killer = SearchKiller(spotedBody);

                // Only a player killer retargets the cop. An NPC killer, or no killer at all,
                // falls through to queueing the body.
                if (killer != null && killer.StatusData.IsPlayer)
                {
                    NpcController.Instance.ChangeCopCurrTarget(killer);
                    Npc.ShowVisionRayToTarget(killer.Face.gameObject);
                }
    else
    {
                    // The vision ray is shown only for bodies not yet reported, but every spotted
                    // body is queued for investigation.
                    if (!spotedBody.StatusData.IsReportedToCops)
                    {
                        Npc.ShowVisionRayToTarget(spotedBody.Face.gameObject);
                    }
                    GameController.Instance.AddInvestigationBody(spotedBody);
                }
            }
        }

        // This check runs whether or not any bodies were found in the block above.
        if (!Npc.StatusData.IsSpecial &&
            NpcController.GetPlayer().StatusData.PlayerType.Equals(NpcStatusData.PlayerTypeE.Ninja) &&
            !NpcController.GetPlayer().StatusData.Invisible)
        {
            var playerInNearList = NpcController.GetNearbyNpcList(Npc, Npc.ParamsData.GetSpotBodiesRadius(),
                    NpcStatusDataController.StatusE.CanBeFoundAsKiller, true, true, 512);

            // FirstOrDefault yields null when the player is out of range, and ReactionOnKiller
            // returns at once on null.
            var player = playerInNearList.FirstOrDefault(e => e.StatusData.IsPlayer);
            ReactionOnKiller(player);
        }
    }

    /// <summary>
    /// Acts on the first body in the list that can be investigated, and returns if there is none.
    /// Finding one resets the kill-without-alarm achievement and makes this NPC scream. Only an
    /// unreported body is passed to SearchKiller. If no killer is found, the NPC either defers to
    /// police already involved or becomes the caller itself. A found killer stops current work and
    /// goes to ReactionOnKiller. Every path past the early return marks the body reported, so later
    /// witnesses skip SearchKiller for it.
    /// </summary>
    private void OnSpotedBody(List<NpcBase> bodiesList)
    {
        Npc.AddLog("OnSpotedBody");
        var body = NpcStatusDataController.GetFirstWithStatus(bodiesList, NpcStatusDataController.StatusE.CanBeInvetigated);
        if (body == null)
        {
            return;
        }

        Npc.AddLog("unInvestigatedBody Passed");
        AchievementController.Instance.ResetAchievement(SteamStatsAndAchievements.EClientGameState.KillWithoutAlarm);
        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.CompleteLevelWithoutAlarm, -1);

        Npc.AddLog("OnSpotedBody");
        AudioController.Instance.PlayAudio(Npc.GetWitnessScream(), AudioController.ChannelTypeE.Effects);
        // The scream is positioned at this NPC's clip so it is heard from the witness.
        AudioController.Instance.SetSoundProps(Npc.GetWitnessScream(), Npc.GetNpcCompsData().Clip.transform.position, 100,50);
        NpcBase killerNpc = null;
        // An already reported body leaves killerNpc null and ends in the branch that only adds
        // Alerted.
        if (!body.StatusData.IsReportedToCops)
        {
            killerNpc = SearchKiller(body);
            Npc.ShowVisionRayToTarget(body.Face.gameObject);
        }

        if (killerNpc == null)
        {
            if (!body.StatusData.IsReportedToCops)
            {
                // Police count as involved when a cop exists, a police car is on the way, or some
                // NPC is already calling. In that case this witness only speaks, queues the body,
                // gains 30 suspicion and becomes Alerted.
                if (NpcController.GetCop() != null
                    || NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay()
                    || NpcController.IsSomeoneCallingCops())
                {
                    NpcController.PlayCharDialog(Npc, _callOfficierString);
                    Npc.ShowVisionRayToTarget(body.Face.gameObject);
                    GameController.Instance.AddInvestigationBody(body);
                    NpcController.ChangeSuspicionVal(Npc, 30);
                    StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Alerted);
                }
    else
    {
                    // The flag is set before the call tree starts. CallCopAct clears it when the
                    // call completes.
                    Npc.StatusData.IsCallingCops = true;
                    // Chains, animation and the current tree are stopped first, so the call tree
                    // starts from a standing pose with no stale callbacks or timers.
                    StopAllChains();
                    Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
                    BehaviourController.StopBehavior(BehaviourTree);
                    StartCallPoliceBeh();
                    NpcController.ChangeSuspicionVal(Npc, 30);
                }
            }
            else
            {
                StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Alerted);
            }
        }
        else
        {
            StopAllChains();
            Npc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
            BehaviourController.StopBehavior(BehaviourTree);
            ReactionOnKiller(killerNpc);
        }

        body.StatusData.IsReportedToCops = true;
    }

    /// <summary>
    /// Ignored for a null killer or a special NPC. Otherwise it raises suspicion by 30 and records
    /// SpotedKiller. When police are involved, it alerts bystanders and runs to report to the cop.
    /// Otherwise it alerts bystanders only when the killer's Face exists, then starts calling the
    /// police itself.
    /// </summary>
    public void ReactionOnKiller(NpcBase killerNpc)
    {
        if (killerNpc == null || Npc.StatusData.IsSpecial)
        {
            return;
        }

        NpcController.ChangeSuspicionVal(Npc, 30);
        Npc.StatusData.SpotedKiller = killerNpc;
        if (NpcController.GetCop() != null
            || NpcVehicleController.Instance.CheckIfPoliceIsOnTheWay()
            || NpcController.IsSomeoneCallingCops())
        {
            Npc.ShowVisionRayToTarget(killerNpc.Face.gameObject);
            LaunchAggressionToNpc(killerNpc);
            RunToReportKillerForCop(killerNpc);
        }
        else
        {
            if (killerNpc.Face != null)
            {
                Npc.ShowVisionRayToTarget(killerNpc.Face.gameObject);
                LaunchAggressionToNpc(killerNpc);
            }
            Npc.StatusData.IsCallingCops = true;
            StartCallPoliceBeh();
        }
    }

    /// <summary>
    /// Gathers up to six other NPCs within 40 units of the target that can both be found as killers
    /// and turn aggressive. Each one then has a 2-in-3 chance of joining, because Random.Range(1,4)
    /// yields 1 to 3 and 2 or 3 passes. Joiners are staggered by delays of 15, 30, 45 and so on.
    /// Example: four gathered with rolls 1,3,2,3 gives three joiners at delays 15, 30 and 45.
    /// </summary>
    private void LaunchAggressionToNpc(NpcBase targetNpc)
    {
        if (targetNpc == null || targetNpc.GetNpcCompsData().Clip == null)
        {
            return;
        }

        var npcList = new List<NpcBase>();
        foreach (var npcLooped in NpcController.GetNpcList())
        {
            // This NPC and the target are excluded, and distance is measured between clip
            // positions.
            if (npcLooped.BaseAiComp != this
                && npcLooped != targetNpc
                && Vector2.Distance(targetNpc.GetNpcCompsData().Clip.transform.position,
                    npcLooped.GetNpcCompsData().Clip.transform.position) < 40f)
            {
                if (NpcStatusDataController.CompareToStatus(npcLooped,
                NpcStatusDataController.StatusE.CanBeFoundAsKiller)
                && NpcStatusDataController.CompareToStatus(npcLooped,
                NpcStatusDataController.StatusE.CanAggressionToNpc))
                {
                    npcList.Add(npcLooped);
                    // The count is checked after the Add, so the loop stops at six entries, not
                    // five.
                    if (npcList.Count > 5)
                    {
                        break;
                    }
                }
            }
        }

        var delay = 0;
        foreach (var npc in npcList)
        {
            // The list size is tested on every iteration, so with one or two candidates nobody
            // joins.
            if (UnityEngine.Random.Range(1, 4) >= 2 && npcList.Count > 2)
            {
                delay += 15;
                DelayedAggression(npc, targetNpc, delay);
            }
        }
    }

    /// <summary>
    /// After cnt timer units on srcNpc, loads the aggressive-witness tree on srcNpc and stores a
    /// one-element list holding the target's AI in its "Target" variable. The variable is written
    /// after the load, on the same BehaviorTree component that received the new tree.
    /// </summary>
    private static void DelayedAggression(NpcBase srcNpc, NpcBase targetNpc, int cnt)
    {
        srcNpc.AddTimer(cnt,
            () =>
            {
                var attackTargets = new List<NpcBaseAi>();
                attackTargets.Add(targetNpc.BaseAiComp);
                BehaviourController.LoadAndRunTree(srcNpc.BaseAiComp, BehaviourController.TreeBehE.AggressiveWitness);
                srcNpc.BaseAiComp.BehaviourTree.SetVariableValue("Target", attackTargets);
            }, closeIfStopped: true);
    }

    /// <summary>
    /// Uses the same load-then-set pattern, passing the killer's AI in the "Killer" variable.
    /// Npc.BaseAiComp is this component, because Init assigns it.
    /// </summary>
    private void RunToReportKillerForCop(NpcBase targetNpc)
    {
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.RuntoReportForCop);
        var targets = new List<NpcBaseAi>();
        targets.Add(targetNpc.BaseAiComp);
        Npc.BaseAiComp.BehaviourTree.SetVariableValue("Killer", targets);
    }

    /// <summary>
    /// After a random 1 to 99 timer units, switches to the run-away tree and screams at the clip
    /// position.
    /// </summary>
    private void RunAwaywithScream()
    {
        Npc.AddTimer(UnityEngine.Random.Range(1, 100),
            () =>
            {
                BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.RunAwayFromCrimeBeh);
                AudioController.Instance.PlayAudio(Npc.GetWitnessScream(), AudioController.ChannelTypeE.Effects);
                AudioController.Instance.SetSoundProps(Npc.GetWitnessScream(), Npc.GetNpcCompsData().Clip.transform.position, 100, 50);
            },closeIfStopped:true);
    }

    private void StartCallPoliceBeh()
    {
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.CallCopsBeh);
        Npc.AddLog("StartCallPoliceBeh");
    }

    /// <summary>
    /// Completes a police call. It clears the calling flag, lets the NPC search bodies again,
    /// queues every spotted body for investigation and empties the list. With a cop present, the
    /// cop is retargeted to the spotted killer unless that killer is already the arrest target, and
    /// the killer is then forgotten. With no cop, it retargets to the spotted killer (which may be
    /// null), re-searches the investigation list and drives in a police car.
    /// </summary>
    public void CallCopAct()
    {
        Npc.StatusData.IsCallingCops = false;
        Npc.StatusData.CanSearchBodies = true;
        AudioController.Instance.PlayAudio(AudioController.Instance.S_PHONE, AudioController.ChannelTypeE.Effects);

        foreach (var body in Npc.StatusData.SpotedBodyList)
        {
            GameController.Instance.AddInvestigationBody(body);
        }

        Npc.StatusData.SpotedBodyList.Clear();
        if (NpcController.GetCop() != null)
        {
            if (Npc.StatusData.SpotedKiller != GameController.Instance.PoliceArrestNpc)
            {
                NpcController.Instance.ChangeCopCurrTarget(Npc.StatusData.SpotedKiller);
                Npc.StatusData.SpotedKiller = null;
            }
        }
        else
        {
            NpcController.Instance.ChangeCopCurrTarget(Npc.StatusData.SpotedKiller);
            GameController.Instance.ReSearchInvestigationList();
            var aiList = new List<NpcAiController.NpcAiTypeE>();
            // Enumerable.Repeat with count 1 builds a crew list holding exactly one cop.
            aiList.AddRange(Enumerable.Repeat(NpcAiController.NpcAiTypeE.Cop, 1));
            var car = NpcVehicleController.Instance.DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE.Police, aiList);
            if (car != null)
            {
                // The car is set to drive out once all of its spawned NPCs are null.
                car.SetDriveOutCondition(NpcVehicleBaseAi.DriveOutConditionE.OnAllSpawnedNpcNull, 0);
            }

            // Counts reported-but-uncovered bodies across all NPCs, not only those this witness
            // saw. More than three triggers the ambulance check.
            var suspiciousBodiesCnt = NpcController.GetNpcList().Count(e => NpcStatusDataController.CompareToStatus(e, NpcStatusDataController.StatusE.ReportedButNotCovered));
            if (suspiciousBodiesCnt > 3)
            {
                GameController.Instance.CheckAmbulance();
            }
        }
    }

    /// <summary>
    /// Rotates this NPC's clip toward the target's clip through GOManager.FaceObject, using RIGHT
    /// as the facing direction. A missing NPC, target or clip makes it a no-op.
    /// </summary>
    public void PointToTarget(NpcBase target)
    {
        if (Npc == null
            || Npc.GetNpcCompsData().Clip == null
            || target == null
            || target.GetNpcCompsData().Clip == null)
        {
            return;
        }

        Npc.GetNpcCompsData().Clip.transform.rotation = GOManager.FaceObject(new Vector2(Npc.GetNpcCompsData().Clip.transform.position.x, Npc.GetNpcCompsData().Clip.transform.position.y),
            target.GetNpcCompsData().Clip.transform.position,
            GOManager.FacingDirection.RIGHT);
    }

    /// <summary>
    /// Marks this NPC, as a body, covered and disables its colliders. It plays CoverWithBag when
    /// the animator has that clip, and otherwise Dead. act runs immediately, not after the
    /// animation.
    /// </summary>
    public void CoverBody(Action act)
    {
        if (Npc != null)
        {
            Npc.StatusData.IsCovered = true;
            NpcController.SetCollidersActive(Npc, false);
            if (Npc.GetNpcCompsData().AnimatorComp.GetClipByName(NpcBase.AnimationTypeE.CoverWithBag.ToString()) != null)
            {
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.CoverWithBag);
            }
            else
            {
                Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dead);
            }
        }

        if (act != null)
        {
            act();
        }
    }

    /// <summary>
    /// Sorts the shared investigation list by distance from this NPC and picks the nearest
    /// reported-but-uncovered body. It removes that body from the list so no other NPC picks it,
    /// then paths to it. If none is found, it clears the path target. Example: bodies at 20 and 50
    /// units with the 20-unit one covered gives the 50-unit one.
    /// </summary>
    public void TargetSelfToNextBody()
    {
        Npc.AddLog("TargetSelfToNextBody: ");
        NpcBase foundBody = null;
        var sortedBodyList = new List<NpcBase>();
        sortedBodyList = GameController.Instance.GetInvestigationBodyList().OrderBy(e => Vector3.Distance(e.GetNpcCompsData().Clip.transform.position, Npc.GetNpcCompsData().Clip.transform.position)).ToList();

        foreach (var body in sortedBodyList)
        {
            if (NpcStatusDataController.CompareToStatus(body, NpcStatusDataController.StatusE.ReportedButNotCovered))
            {
                foundBody = body;
                break;
            }
        }

        if (foundBody != null)
        {
            GameController.Instance.GetInvestigationBodyList().Remove(foundBody);
        }

        Npc.AddLog("foundBody: " + foundBody);
        if (foundBody != null)
        {
            NpcController.SetNpcTarget(Npc, foundBody.GetNpcCompsData().Clip);
        }
        else
        {
            Npc.SetPathTarget(null);
        }
    }

    public void CalmDownAct()
    {
        Npc.AddLog("CalmDown");
    }

    /// <summary>
    /// Searches colliders within the spot-killer radius of the body's raycast point in two passes.
    /// The first disables every other non-player NPC so they cannot block sight, and returns a
    /// visible, arrestable player in line of sight. The second disables NPCs that cannot be
    /// arrested and keeps the closest visible killer candidate in sight and under 35 units from the
    /// body. Colliders are re-enabled after each pass.
    /// </summary>
    public NpcBase SearchKiller(NpcBase body)
    {
        Npc.AddLog("SearchKiller");
        // Accident deaths with nobody carrying the body have no killer. A carried accident body is
        // still searched.
        if (body.StatusData.KilledWithAccident && body.StatusData.CarryingNpc == null)
        {
            return null;
        }

        var bodyCenter = body.GetReyCastPosition();
        Collider[] col = Physics.OverlapSphere(bodyCenter, Npc.ParamsData.GetSpotKillerRadius(), 512);
        var excludedNpcList = new List<NpcBase>();
        NpcBase killerNpc = null;

        for (var i = 0; i < col.Length; i++)
        {
            // This NPC's own collider is skipped by comparing instance IDs.
            if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
            {
                var npc = NpcController.GetNpcFromObject(col[i].gameObject);
                if (npc != null && !npc.StatusData.IsPlayer)
                {
                    excludedNpcList.Add(npc);
                    NpcController.SetCollidersActive(npc, false);
                }
            }
        }

        // The ray colour is red during the player pass and is set to yellow once that pass ends.
        RaycastHelper.RaycastColor = Color.red;

        for (int i = 0; i < col.Length; i++)
        {
            if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
            {
                var nearByNpc = NpcController.GetNpcFromObject(col[i].gameObject);
                if (NpcStatusDataController.CompareToStatus(nearByNpc, NpcStatusDataController.StatusE.CanBeArrested) && RaycastHelper.RaycastPingOneObject(Npc.GetReyCastPosition(), nearByNpc.GetReyCastPosition(), col[i].transform, 6656) &&
                    nearByNpc.StatusData.IsPlayer && !nearByNpc.StatusData.Invisible)
                {
                    killerNpc = nearByNpc;
                    Npc.AddLog("SearchKiller just player found");
                    break;
                }
            }
        }


        RaycastHelper.RaycastColor = Color.yellow;

        foreach (var excludedNpc in excludedNpcList)
        {
            NpcController.SetCollidersActive(excludedNpc, true);
        }

        // The list is cleared so the second pass can reuse it for its own exclusions.
        excludedNpcList.Clear();


        // SpotedKiller is written here as well, so a found player is returned with it already set.
        Npc.StatusData.SpotedKiller = killerNpc;
        if (killerNpc != null)
        {
            return killerNpc;
        }

        for (var i = 0; i < col.Length; i++)
        {
            if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
            {
                var npc = NpcController.GetNpcFromObject(col[i].gameObject);
                // The second pass leaves only arrestable NPCs collidable, as line-of-sight hits
                // and blockers.
                if (!NpcStatusDataController.CompareToStatus(npc, NpcStatusDataController.StatusE.CanBeArrested))
                {
                    excludedNpcList.Add(npc);
                    NpcController.SetCollidersActive(npc, false);
                }
            }
        }

        // Starting at infinity means the first in-range candidate is always accepted.
        float minimalDist = Mathf.Infinity;

        for (int i = 0; i < col.Length; i++)
        {
            if (gameObject.GetInstanceID() != col[i].gameObject.GetInstanceID())
            {
                var nearByNpc = NpcController.GetNpcFromObject(col[i].gameObject);
                if (NpcStatusDataController.CompareToStatus(nearByNpc, NpcStatusDataController.StatusE.CanBeFoundAsKiller) && RaycastHelper.RaycastPingOneObject(Npc.GetReyCastPosition(), nearByNpc.GetReyCastPosition(), col[i].transform, 6656))
                {
                    var distVal = Vector2.Distance(bodyCenter, nearByNpc.GetReyCastPosition());
                    var bodyKillerDistVal = Vector2.Distance(bodyCenter, nearByNpc.GetReyCastPosition());
                    // Example: candidates at 30 and 20 units, both in sight, keeps the 20-unit
                    // one, and a candidate at 40 fails the 35-unit limit.
                    if (distVal < minimalDist && bodyKillerDistVal < 35 && !nearByNpc.StatusData.Invisible)
                    {
                        minimalDist = distVal;
                        killerNpc = nearByNpc;
                        Npc.AddLog("SearchKiller killer near body");
                    }
                }
            }
        }

        foreach (var excludedNpc in excludedNpcList)
        {
            NpcController.SetCollidersActive(excludedNpc, true);
        }

        // This overwrites SpotedKiller with null when neither pass found anyone.
        Npc.StatusData.SpotedKiller = killerNpc;
        if (killerNpc != null)
        {
            return killerNpc;
        }

        return null;
    }

    /// <summary>
    /// Tries a spot 20 units left of the position, then 20 units right. It returns the first spot
    /// whose 20-unit overlap sphere on layer mask 3072 hits nothing, and the original position if
    /// both are occupied. Example: (100,50,0) with the left blocked and the right clear gives
    /// (120,50,0).
    /// </summary>
    private Vector3 TargetOffsetPlacement(Vector3 originalPosition)
    {
        var leftTarget = new Vector3(
            originalPosition.x - 20,
            originalPosition.y,
            originalPosition.z);

        var rightTarget = new Vector3(
            originalPosition.x + 20,
            originalPosition.y,
            originalPosition.z);

        var cols1 = Physics.OverlapSphere(leftTarget, 20, 3072);
        if (cols1.Length == 0)
        {
            return leftTarget;
        }

        var cols2 = Physics.OverlapSphere(rightTarget, 20, 3072);
        if(cols2.Length == 0)
        {
            return rightTarget;
        }

        return originalPosition;
    }

    /// <summary>
    /// Sends this cop toward the arrest target: a static target at its clip position, and a moving
    /// one at a free spot beside its raycast point. A player target loses control and its
    /// highlight, everyone points at it, all NPCs are spotted, it stands unless stunned, and it
    /// drops any carried body. An NPC target instead has its tree stopped, its chains cleared and
    /// its default animation launched.
    /// </summary>
    public void PrepareForArrestNpcAct()
    {
        Npc.AddLog("PrepareForArrestNpcAct");
        if (GameController.Instance.PoliceArrestNpc == null)
        {
            return;
        }

        if (GameController.Instance.PoliceArrestNpc.StatusData.IsStatic) {
            NpcController.SetNpcTarget(Npc, GameController.Instance.PoliceArrestNpc.GetNpcCompsData().Clip.transform.position);
        } else {
            NpcController.SetNpcTarget(Npc, TargetOffsetPlacement( GameController.Instance.PoliceArrestNpc.GetReyCastPosition()));
        }

        if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
        {
            GameController.Instance.PointEveryoneToKiller();
            NpcController.SpotAllNpc();
            GameController.Instance.PlayerCanControll = false;
            GameController.Instance.PoliceArrestNpc.SetHighLight(false);
            if (!GameController.Instance.PoliceArrestNpc.StatusData.IsStuned)
            {
                GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
            }

            if (GameController.Instance.PoliceArrestNpc.BaseAiComp != null)
            {
                GameController.Instance.PoliceArrestNpc.BaseAiComp.DropCarriedBody();
            }
        }
        else
        {
            if (GameController.Instance.PoliceArrestNpc.BaseAiComp.BehaviourTree != null)
            {
                BehaviourController.StopBehavior(GameController.Instance.PoliceArrestNpc.BaseAiComp.BehaviourTree);
            }

            GameController.Instance.PoliceArrestNpc.BaseAiComp.StopAllChains();
            GameController.Instance.PoliceArrestNpc.BaseAiComp.LaunchDefaultAnimation();
        }
    }

    /// <summary>
    /// The NPC version of picking up a body, done at once. The body is released from its target,
    /// plays PickingBody, loses its colliders and is parented under this NPC's Face. The carry
    /// links are then set both ways and IsArrested is set on the body. When the body's own
    /// animation completes, it sits at local (0,10,0.001) on the carrier. A null body only runs
    /// action.
    /// </summary>
    public void PickBodyAct(Action action, NpcBase body)
    {
        Npc.AddLog("PickBody");
        if (body == null)
        {
            if (action != null)
            {
                action();
            }

            return;
        }

        TargetController.ReleaseTarget(body, body.GetCurrentTarget());
        body.LaunchAnimation(NpcBase.AnimationTypeE.PickingBody);
        NpcController.SetCollidersActive(body, false);
        GOManager.SetParent(Npc.Face.gameObject, body.GetNpcCompsData().Clip.gameObject, true);
        Npc.StatusData.CarriedBody = body;
        body.StatusData.IsArrested = true;
        body.StatusData.CarryingNpc = Npc;
        // Z updates are off while the body is carried. DropCarriedBody and LieDownBodyAndHide turn
        // them back on.
        body.UpdateZcoords = false;
        body.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) =>
        {
            body.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 10, 0.001f);
        };
        if (action != null)
        {
            action();
        }

        // This clears the carrier's completion callback, not the body's callback set above.
        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
    }

    /// <summary>
    /// The player's pickup is spread across the animation. Control is disabled and PickSomebody
    /// starts. At the animation event the body plays PickingBody, and on completion it is parented
    /// under the player's Face at local (0,10,0.001) and control returns. The carry links and
    /// Overweighten are set right away, before the animation ends.
    /// </summary>
    public void PickBodyActByPlayer(NpcBase bodyNpc)
    {
        GameController.Instance.PlayerCanControll = false;
        Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
        if (bodyNpc == null)
        {
            return;
        }

        bodyNpc.ResetSignPosition();
        bodyNpc.ShiftRayCastCenter(Vector3.zero);
        TargetController.ReleaseTarget(bodyNpc, bodyNpc.GetCurrentTarget());

        // An active alternative animation is switched back to Default before the body's pick
        // animation is launched.
        if (bodyNpc.GetNpcBaseAlternativeAnimation() != null && bodyNpc.GetNpcBaseAlternativeAnimation().ActiveAlternativeAnimation)
        {
            bodyNpc.GetNpcBaseAlternativeAnimation().SwitchAnimationToType(AlternativeAnimation.AnimationTypeE.Default);
        }

        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
        {
            bodyNpc.LaunchAnimation(NpcBase.AnimationTypeE.PickingBody);
        };

        StatusEffectController.AddUnique(Npc, StatusEffectData.EffectTidE.Overweighten);
        Npc.StatusData.CarriedBody = bodyNpc;
        bodyNpc.StatusData.CarryingNpc = Npc;

        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) =>
        {
            bodyNpc.UpdateZcoords = false;
            GOManager.SetParent(Npc.Face.gameObject, bodyNpc.GetNpcCompsData().Clip.gameObject, true);
            bodyNpc.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 10, 0.001f);
            // The callback clears itself, so the parenting and the control restore happen once.
            Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
            GameController.Instance.PlayerCanControll = true;
        };
        AudioController.Instance.PlayAudio(AudioController.Instance.S_TAKE_BODY, AudioController.ChannelTypeE.Effects);
        AudioController.Instance.SetSoundProps(AudioController.Instance.S_TAKE_BODY, bodyNpc.GetNpcCompsData().Clip.transform.position, 100, 50, bodyNpc.GetNpcCompsData().Clip);
    }

    /// <summary>
    /// Lowers and hides the carried body. It starts the put-down animation, removes Overweighten,
    /// hides body traps, restores Z updates and marks the body covered. At the animation event the
    /// body is hidden, the HideBody achievement is counted, control returns and act runs. With no
    /// carried body it does nothing, and act is not called.
    /// </summary>
    public void LieDownBodyAndHide(Action act)
    {
        if (Npc.StatusData.CarriedBody != null)
        {
            GameController.Instance.PlayerCanControll = false;
            Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
            StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);
            UObjectsController.ShowHideBodyTraps(false);
            Npc.StatusData.CarriedBody.UpdateZcoords = true;
            Npc.StatusData.CarriedBody.StatusData.IsCovered = true;

            DescendCarriedBodyAnimation();

            Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
            {
                Npc.BaseAiComp.HideCarriedBody();
                AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.HideBody);
                GameController.Instance.PlayerCanControll = true;
                if (act != null)
                {
                    act();
                }
            };
        }
    }
    /// <summary>
    /// Follows the same lowering flow, but the animation event leaves the body visible on the
    /// ground through DropCarriedBody. The sound below reads CarriedBody, which is still set
    /// because the event has not fired yet.
    /// </summary>
    public void LieDownBodyAndRestoreSpeed(Action act = null)
    {
        if (Npc.StatusData.CarriedBody == null)
        {
            return;
        }

        GameController.Instance.PlayerCanControll = false;
        StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);
        Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
        DescendCarriedBodyAnimation();
        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
        {
            Npc.BaseAiComp.DropCarriedBody();

            GameController.Instance.PlayerCanControll = true;
            if (act != null)
            {
                act();
            }
        };

        AudioController.Instance.PlayAudio(AudioController.Instance.S_PUT_BODY, AudioController.ChannelTypeE.Effects);
        AudioController.Instance.SetSoundProps(AudioController.Instance.S_PUT_BODY, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.position, 100, 50, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip);
    }

    /// <summary>
    /// Sets the carried body back on its feet immediately rather than at the animation event. The
    /// event only restores control and runs act. CarriedBody is cleared last, after the sound has
    /// used the local copy.
    /// </summary>
    public void StandDownBodyAndRestoreSpeed(Action act = null)
    {
        var carriedBody = Npc.StatusData.CarriedBody;
        if (carriedBody == null)
        {
            return;
        }

        GameController.Instance.PlayerCanControll = false;
        StatusEffectController.RemoveInTurn(Npc, StatusEffectData.EffectTidE.Overweighten);

        Npc.LaunchAnimation(NpcBase.AnimationTypeE.PickSomebody);
        carriedBody.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
        Npc.BaseAiComp.StandBodyOnGround();

        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
        {
            GameController.Instance.PlayerCanControll = true;
            if (act != null)
            {
                act();
            }
        };
        AudioController.Instance.PlayAudio(AudioController.Instance.S_PUT_BODY, AudioController.ChannelTypeE.Effects);
        AudioController.Instance.SetSoundProps(AudioController.Instance.S_PUT_BODY, carriedBody.GetNpcCompsData().Clip.transform.position, 100, 50, carriedBody.GetNpcCompsData().Clip);
        Npc.StatusData.CarriedBody = null;
    }

    /// <summary>
    /// Stops the body's blood counter, detaches it lowered under the NPC container, turns its Z
    /// updates back on and clears the carrier's link. PutBodyOnGround clears the body's side of the
    /// link.
    /// </summary>
    public void DropCarriedBody()
    {
        if (Npc.StatusData.CarriedBody == null)
        {
            return;
        }
  
        Npc.StatusData.CarriedBody.StopBloodSpillCounter();
        PutBodyOnGround();
        Npc.StatusData.CarriedBody.UpdateZcoords = true;
        Npc.StatusData.CarriedBody = null;
    }

    /// <summary>
    /// Detaches the body as a drop does, then disables its colliders and deactivates its clip, so
    /// it is neither visible nor collidable. Z updates stay off.
    /// </summary>
    public void HideCarriedBody()
    {
        if (Npc.StatusData.CarriedBody == null)
        {
            return;
        }

        Npc.AddLog("DropBody:"+Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.name);
        PutBodyOnGround();
        NpcController.SetCollidersActive(Npc.StatusData.CarriedBody, false);
        Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.SetActive(false);
        Npc.StatusData.CarriedBody = null;
    }

    /// <summary>
    /// Clears CarryingNpc, sets local position (0,2) while keeping Z, plays LowerBody and updates
    /// this NPC's special effect. It then moves the clip under the NPC container, so the position
    /// is set while the clip is still parented to the carrier.
    /// </summary>
    private void PutBodyOnGround()
    {
        if (Npc.StatusData.CarriedBody == null)
        {
            return;
        }

        Npc.StatusData.CarriedBody.StatusData.CarryingNpc = null;
        Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 2, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition.z);
        Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.LowerBody);
        Npc.UpdateSpecEffect();
        GOManager.SetParent(GameController.Instance.NpcContainer, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip, false);
    }

    /// <summary>
    /// Detaches the body the same way as PutBodyOnGround, but with the Stand animation and no
    /// special-effect update.
    /// </summary>
    private void StandBodyOnGround()
    {
        if (Npc.StatusData.CarriedBody == null)
        {
            return;
        }

        Npc.StatusData.CarriedBody.StatusData.CarryingNpc = null;
        Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition = new Vector3(0, 2, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip.transform.localPosition.z);
        Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.Stand);
        GOManager.SetParent(GameController.Instance.NpcContainer, Npc.StatusData.CarriedBody.GetNpcCompsData().Clip, false);
    }
    
    public void PlayArrestTargetAnimationAct()
    {
        if (GameController.Instance.PoliceArrestNpc != null)
        {
            GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.PickedLoop);
        }
    }

    /// <summary>
    /// Removes this NPC through NpcController.
    /// </summary>
    public void DriveAwayInCarAct()
    {
        NpcController.DestructNpc(Npc);
    }

    /// <summary>
    /// Faces the arrest target and finishes the arrest. With no target, action runs at once, and a
    /// stunned target is arrested at once before action runs. Otherwise the Arrest animation plays.
    /// At its event the target plays Dying (or Dead when it has no Dying clip), a player target
    /// triggers the red flash and loses its spot, a hit sounds and the arrest is applied. action
    /// runs when the animation completes.
    /// </summary>
    public void ArrestAttack(Action action)
    {
        // PointToTarget does nothing on a null target, so it can run before the null check.
        PointToTarget(GameController.Instance.PoliceArrestNpc);
        if (GameController.Instance.PoliceArrestNpc == null)
        {
            action();
            return;
        }

        if (GameController.Instance.PoliceArrestNpc.StatusData.IsStuned)
        {
            ArrestNpcProcess(GameController.Instance.PoliceArrestNpc);
            action();
            return;
        }

        Npc.LaunchAnimation(NpcBase.AnimationTypeE.Arrest);

        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
        {
            if (GameController.Instance.PoliceArrestNpc.GetNpcCompsData().AnimatorComp.GetClipByName(NpcBase.AnimationTypeE.Dying.ToString()) != null)
            {
                GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);
            }
            else
            {
                GameController.Instance.PoliceArrestNpc.LaunchAnimation(NpcBase.AnimationTypeE.Dead);
            }

            if (GameController.Instance.PoliceArrestNpc.StatusData.IsPlayer)
            {
                GameController.Instance.ActivateRedFlash();
                GameController.Instance.PoliceArrestNpc.HideNpcSpot();
            }

            AudioController.Instance.PlayAudio(AudioController.Instance.S_NPCHIT, AudioController.ChannelTypeE.Effects);
            ArrestNpcProcess(GameController.Instance.PoliceArrestNpc);
        };

        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) =>
        {
            action();
        };
    }

    /// <summary>
    /// Sets the arrest flags and clears the target's animation callbacks so none of its pending
    /// handlers run. When the NPC counter was affected, it decrements the counter and clears the
    /// flag, so a second arrest does not decrement it again.
    /// </summary>
    private void ArrestNpcProcess(NpcBase npc)
    {
        if (npc == null)
        {
            return;
        }

        npc.StatusData.IsHandcuffs = false;
        npc.StatusData.IsAlerted = false;
        npc.StatusData.IsArrested = true;
        npc.StatusData.IsCallingCops = false;

        npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
        npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
        if (npc.ParamsData.GetAffectedOnCounter())
        {
            NpcController.ChangeNpcCounter(-1);
            npc.ParamsData.SetAffectedOnCounter(false);
        }
    }

    public void PlayWinGameBeh()
    {
        BehaviourController.LoadAndRunTree(this, BehaviourController.TreeBehE.PlayerWinDanceBeh);
    }

    /// <summary>
    /// Stops current work, faces npc, stops the tree and plays PointFinger, then checks whether to
    /// stop pointing after 5 to 9 timer units. The timer is added after StopAllChains because that
    /// call deletes timers.
    /// </summary>
    public void StartPointingTask(NpcBase npc)
    {
        Npc.AddLog("StartPointingTask");
        StopAllChains();
        PointToTarget(npc);
        BehaviourController.StopBehavior(Npc.BaseAiComp.BehaviourTree);
        Npc.LaunchAnimation(NpcBase.AnimationTypeE.PointFinger);
        Npc.AddTimer(UnityEngine.Random.Range(5, 10), CheckIfStopPointing, closeIfStopped: false);
    }

    /// <summary>
    /// Ignored when the NPC is not stunable or is already stunned. Otherwise it lowers suspicion by
    /// 10, stops work, stuns the NPC, drops any carried body, plays Dying and stops the tree. After
    /// time units the NPC wakes and action runs. The wake timer is added after StopAllChains, so it
    /// is not deleted with the others.
    /// </summary>
    public void StoonNpc(Action action,int time)
    {
        if (!Npc.StatusData.IsStunable || Npc.StatusData.IsStuned)
        {
            return;
        }

        Npc.AddLog("Stun");
        NpcController.ChangeSuspicionVal(Npc, -10);
        StopAllChains();
        Npc.StunNpc();
        DropCarriedBody();
        Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);
        if (Npc.StatusData.IsPlayer)
        {
            GameController.Instance.ActivateRedFlash();
            UObjectsController.ShowHideBodyTraps(false);
        }
        BehaviourController.StopBehavior(Npc.BaseAiComp.BehaviourTree);
     
        Npc.AddTimer(time, ()=> {
            Npc.AddLog("Stoon");
            Npc.WakeNpc();
            action();
        }, closeIfStopped: true);
    }

    /// <summary>
    /// Non-static, non-player NPCs fall back to the Dance animation.
    /// </summary>
    public void LaunchDefaultAnimation()
    {
        if (!Npc.StatusData.IsStatic && !Npc.StatusData.IsPlayer)
        {
            Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dance);
        }
    }

    /// <summary>
    /// Cancels everything pending: executor tasks, both animation callbacks, timers and,
    /// optionally, the current target. It also sets path speed to 0. The behaviour tree keeps
    /// running, so callers stop it separately through BehaviourController.StopBehavior.
    /// </summary>
    public void StopAllChains(bool releaseTarget = true)
    {
        Npc.AddLog("StopAllChains");

        TaskManager.Clean();
        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
        Npc.DeleteTimers();
        if (releaseTarget)
        {
            TargetController.ReleaseTarget(Npc, Npc.GetCurrentTarget());
        }

        Npc.GetNpcCompsData().AiPathScript.Speed = 0;
    }

    /// <summary>
    /// Works like StopAllChains with releaseTarget, but leaves path speed untouched and picks a
    /// random new target.
    /// </summary>
    public void ComeOut()
    {
        Npc.AddLog("ComeOut");

        TaskManager.Clean();
        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = null;
        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = null;
        Npc.DeleteTimers();
        TargetController.ReleaseTarget(Npc, Npc.GetCurrentTarget());
        NpcController.SetNpcRandomTarget(Npc);
    }

    /// <summary>
    /// Stops the tree, drops the spotted-body list, cleans and destroys the executor, and nulls the
    /// references. Methods that read Npc must not run after this.
    /// </summary>
    public virtual void Destruct()
    {
        if (BehaviourTree != null)
        {
            BehaviourController.StopBehavior(BehaviourTree);
        }

        if (Npc != null && Npc.StatusData != null && Npc.StatusData.SpotedBodyList != null)
        {
            Npc.StatusData.SpotedBodyList = null;
        }

        if (TaskManager != null)
        {
            TaskManager.Clean();
            TaskManager.Destruct();
        }

        TaskManager = null;
        MessageAnim = null;
        Npc = null;
    }

    public void AddSpotedBody(NpcBase body)
    {
        Npc.StatusData.SpotedBodyList.Add(body);
    }

    /// <summary>
    /// Nudges a non-static, non-accident body by a random offset from -5 to 4 on X and Y (the int
    /// Random.Range excludes its max). It uses a 0.5-second HOTween with ease-in-expo.
    /// </summary>
    public void MoveBody()
    {
        if (Npc.StatusData.IsStatic || Npc.StatusData.KilledWithAccident)
        {
            return;
        }

        int range = 5;
        var glitch = new Vector3(UnityEngine.Random.Range(-range, range),
            UnityEngine.Random.Range(-range, range),
            0);

        var finalPed = Npc.GetNpcCompsData().Clip.transform.position + glitch;
        HOTween.To(Npc.GetNpcCompsData().Clip.transform, 0.5f,new TweenParms().Prop("position", finalPed)
            .Ease(EaseType.EaseInExpo));
    }

    public void DescendCarriedBodyAnimation()
    {
        if (Npc.StatusData.CarriedBody != null)
        {
            Npc.StatusData.CarriedBody.LaunchAnimation(NpcBase.AnimationTypeE.LowerBody);
        }
    }

    /// <summary>
    /// Walks the clip 10 units in its facing direction, or -10 when flipped, over a 0.6-second
    /// linear tween, then calls act with this component. Static or accident NPCs return without
    /// calling act.
    /// </summary>
    public void ShiftFinalPosition(Action<NpcBaseAi>act)
    {
        if (Npc.StatusData.IsStatic || Npc.StatusData.KilledWithAccident)
        {
            return;
        }

        Npc.LaunchAnimation(NpcBase.AnimationTypeE.Walk);

        float pedX = 10;
        if (Npc.StatusData.IsFlipped)
        {
            pedX = -10;
        }

        var glitch = new Vector3(pedX,0,0);

        var finalPed = Npc.GetNpcCompsData().Clip.transform.position + glitch;

        HOTween.To(Npc.GetNpcCompsData().Clip.transform, 0.6f,new TweenParms().Prop("position", finalPed)
            .Ease(EaseType.Linear).OnComplete((() => {
                if (act != null)
                {
                    act(this);
                }}))
        );
    }

    public void ChangeCopCurrTargetToSelf()
    {
        NpcController.Instance.ChangeCopCurrTarget(Npc);
    }

    /// <summary>
    /// Disables control and plays Squeeze. At the animation event the clip jumps to position, whose
    /// Vector2 converts to a Z of 0, and triggerAction runs. On completion act runs and then
    /// control returns.
    /// </summary>
    public void SqueezeToPoint(Vector2 position, Action act, Action triggerAction = null)
    {
        GameController.Instance.PlayerCanControll = false;
        Npc.LaunchAnimation(NpcBase.AnimationTypeE.Squeeze);
        Npc.GetNpcCompsData().AnimatorComp.AnimationEventTriggered = (a, b, c) =>
        {
            Npc.GetNpcCompsData().Clip.transform.position = position;
            if (triggerAction != null)
            {
                triggerAction();
            }
        };
        Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) =>
        {
            if (act != null)
            {
                act();
            }
            GameController.Instance.PlayerCanControll = true;
        };
    }

    /// <summary>
    /// A static NPC is hidden at once. Any other NPC is hidden only after Dying completes.
    /// </summary>
    public void FallAndHideBody()
    {
        if (Npc.StatusData.IsStatic)
        {
            HideBody();
        }
        else
        {
            Npc.LaunchAnimation(NpcBase.AnimationTypeE.Dying);
            Npc.GetNpcCompsData().AnimatorComp.AnimationCompleted = (a, b) => { HideBody(); };
        }
    }

    /// <summary>
    /// Disables colliders and deactivates the Face object. A carried body is parented under Face,
    /// so it is hidden along with it after being marked covered.
    /// </summary>
    public void HideBody()
    {
        NpcController.SetCollidersActive(Npc, false);
        if (Npc.StatusData.CarriedBody != null)
        {
            Npc.StatusData.CarriedBody.StatusData.IsCovered = true;
        }
        Npc.Face.gameObject.SetActive(false);
    }

    /// <summary>
    /// Creates an item spawner holding a Baton at the clip position and stores it as the shared
    /// invisibleItemSpawner, replacing any earlier reference.
    /// </summary>
    public void GenerateTrap()
    {
        GameController.Instance.invisibleItemSpawner = UObjectsController.CreateUObj(Npc.GetNpcCompsData().Clip.transform.position, "ItemSpawner", UObjectBase.ObjectAiTypeE.ItemSpawner,
            ItemTemplate.ItemTidE.no, ItemTemplate.ItemTidE.Baton, false, 0f, null, "InvisibleItemSpawner");
    }

    public void GenerateInvisibleItemSpawner(ItemTemplate.ItemTidE tid)
    {
        GameController.Instance.invisibleItemSpawner = UObjectsController.CreateUObj(Npc.GetNpcCompsData().Clip.transform.position, "InvisibleItemSpawner", UObjectBase.ObjectAiTypeE.ItemSpawner,
            ItemTemplate.ItemTidE.no, tid, false, 0f, null, "InvisibleItemSpawner");
    }

    /// <summary>
    /// Destroys whichever spawner invisibleItemSpawner currently refers to.
    /// </summary>
    public void RemoveInvisibleItemSpawner()
    {
        if (GameController.Instance.invisibleItemSpawner != null)
        {
            UObjectsController.DestructUObject(GameController.Instance.invisibleItemSpawner);
        }
    }

    /// <summary>
    /// Unlike the two methods above, this spawner is not stored, and its name includes tid.
    /// </summary>
    public void DropItemSpawner(ItemTemplate.ItemTidE tid)
    {
        UObjectsController.CreateUObj(Npc.GetNpcCompsData().Clip.transform.position, "ItemSpawner" + tid, UObjectBase.ObjectAiTypeE.ItemSpawner,
            ItemTemplate.ItemTidE.no, tid, false, 0f, null, "DropItemSpawner");
    }

    /// <summary>
    /// Merchants are identified by the name of the external tree asset, so renaming that asset
    /// stops the match.
    /// </summary>
    public bool IsMerchant()
    {
        if (BehaviourTree != null && BehaviourTree.ExternalBehavior != null &&
            BehaviourTree.ExternalBehavior.name == "ItemMerchantStart")
        {
            return true;
        }

        return false;
    }
}
