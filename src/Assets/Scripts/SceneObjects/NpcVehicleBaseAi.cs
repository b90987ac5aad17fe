/*
 * Provides the shared behaviour for scripted NPC vehicles that arrive, unload NPCs and leave.
 * Reset places the vehicle at a random waypoint's start point in the Reseted phase. A subclass's
 * DriveIn then tweens it to the arrival point (DrivingIn, then DrivedIn), and GenerateNpc
 * activates the matching spawners (Spawned). A drive-out condition calls the subclass's DriveOut,
 * whose completion calls Reset again. Timing uses an owned list of TimerCustom objects that
 * ProcessTimers advances once Init registers it with FrameCreator. Reset clears that list, so
 * anything registered before a Reset is lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using Assets.Scripts.Npc;
using UnityEngine;
using Assets.Scripts.Controllers.Audio;

namespace Assets.Scripts.SceneObjects
{
    public abstract class NpcVehicleBaseAi : MonoBehaviour
    {
        public enum VehicleAiSubTypeE
        {
            Police = 0,
            SWAT = 1,
            Doctor = 2,
            Civil = 3,
            Fireman = 4,
            SpecialAgent = 5,
            PestControl = 6,
            PlayerBodyguard = 7,
            GoGoGirls = 8,
            Racer = 9,
            DealerSwat = 10,
            Security = 11,
            Biker = 12,
            SimpleGirls = 13,
            BodyBilders = 14,
            Bear = 15,
            Merchant = 16,
            KillerSoldier = 17,
            PizzaMan = 18,
            Carnaval = 19,
            Aliens = 20,
            Thief = 21,
        }

        public enum VehicleAiTypeE
        {
            SWATCar = 0,
            AmbulanceCar = 1,
            PoliceCar = 2,
            PoliceHelicopter = 3,
            RoofLift = 4,
            MountedPoliceAi = 5,
            BoatHorizontal = 6,
            FireTruck = 7,
            SpecialAgentCar = 8,
            PestControlCar = 9,
            PlayerBodyguardCar = 10,
            GoGoGirlsLimo = 11,
            RacerLamborgini = 12,
            PoliceChinookHelicopter = 13,
            NpcMadPickup = 14,
            Train = 15,
            NpcDogCar = 16,
            NpcPizzaCar = 17,
            NpcCivilLift = 18,
            NpcUFO = 19,
            NpcCadilacRedCar = 20,
            NpcTank = 21,
            NpcFlyingShip = 22,
            NpcPoliceFlyingCar = 23,
            NpcDuck = 24,
            NpcAss = 25,
        }

        /// <summary>
        /// Reseted starts at 1, so the members after it take 2 to 6 in declaration order.
        /// </summary>
        public enum DrivePhaseE
        {
            Reseted = 1,
            DrivingIn,
            DrivedIn,
            DrivingOut,
            DrivedOut,
            Spawned,
        }

        /// <summary>
        /// SetDriveOutCondition acts on OnTimer and GenerateNpc on ImmediatleyAfterSpawn.
        /// CheckSpawnedNpcForNull checks the three NPC-based conditions.
        /// </summary>
        public enum DriveOutConditionE
        {
            OnFirstSpawnedNpcNull = 1,
            OnAllSpawnedNpcNull,
            OnCountSpawnedNpcNull,
            OnTimer,
            ImmediatleyAfterSpawn
        }

        public GameObject Clip = null;
        public GameObject ClipTitle = null;
        public GameObject ZPivot = null;
        protected PinoklEmitter Sirens = null;
        protected PinoklEmitter SmokeWheels = null;
        protected tk2dBaseSprite NpcVehicleSprite = null;
        protected GameObject wheels = null;

        protected bool CanRoadKill = true;

        /// <summary>
        /// The meaning depends on the condition: a timer count for OnTimer, or a number of gone
        /// NPCs for OnCountSpawnedNpcNull.
        /// </summary>
        private int _driveoutConditionValue = 0;
        public NpcVehicleData VehicleData = new NpcVehicleData();
        public DrivePhaseE VehiclePhase = DrivePhaseE.Reseted;

        private Vector3 _startAngles = new Vector3(0, 0, 0);
        private DriveOutConditionE _driveoutCondition = DriveOutConditionE.OnAllSpawnedNpcNull;
        private List<TimerCustom> _timerList = new List<TimerCustom>();

        public List<NpcAiController.NpcAiTypeE> SpawmNpcTypesList = new List<NpcAiController.NpcAiTypeE>();
        protected List<SpawnerNpc> NpcSpawnerList = new List<SpawnerNpc>();
        /// <summary>
        /// GenerateNpc fills this list and each DriveIn clears it. These are the NPCs the drive-out
        /// conditions watch.
        /// </summary>
        protected List<NpcBase> NpcSpawnedNpcList = new List<NpcBase>();
        /// <summary>
        /// Empty means every spawner of a requested type is used; a name limits spawning to that
        /// spawner. Reset clears it.
        /// </summary>
        public string spawnerName = string.Empty;

        /// <summary>
        /// These initializers read AudioController.Instance when the component is created, so that
        /// instance must already exist.
        /// </summary>
        public string[] soundRadio = AudioController.Instance.S_POLICERADIO;
        public string[] soundSiren = AudioController.Instance.S_SIREN;

        /// <summary>
        /// Expects children named Sirens and SpawnerContainer under this object, and Title under
        /// the clip. Reset runs before ProcessTimers is registered, so the vehicle starts at a
        /// start point in the Reseted phase.
        /// </summary>
        public virtual void Init(GameObject clip)
        {
            Clip = clip;
            NpcVehicleSprite = clip.GetComponent<tk2dBaseSprite>();
            Sirens = GOManager.GetChildByName(this.gameObject, "Sirens").GetComponent<PinoklEmitter>();
            ClipTitle = GOManager.GetChildByName(Clip, "Title");
            NpcSpawnerList = GOManager.GetChildByName(this.gameObject, "SpawnerContainer").GetComponentsInChildren<SpawnerNpc>().ToList();
            ZPivot = GOManager.GetChildByName(this.gameObject, "ZPivot");
            // For example, a StaticZCoord of 8 places the clip at z 80.
            GOManager.SetZ(Clip, 88f - VehicleData.StaticZCoord);
            wheels = GOManager.GetChildByName(Clip, "Wheels");
            HideWheels();

            Reset();
            FrameCreator.AddFixed(ProcessTimers);
        }

        public void AddTimer(int cnt, Action onComplete, bool nullAfterComplete = true)
        {
            TimerCustom t = new TimerCustom();
            t.InitTimer(cnt, onComplete, nullAfterComplete);
            _timerList.Add(t);
        }

        /// <summary>
        /// Strips the action from every timer in the list rather than removing the timers
        /// themselves.
        /// </summary>
        public void RemoveFromTimer(Action act)
        {
            _timerList.ForEach(e => e.RemoveCustomAction(act));
        }

        public void ClearAllTimers()
        {
            _timerList.Clear();
        }

        private void ProcessTimers()
        {
            _timerList.ForEach(e => e.ProcessTimer());
        }

        /// <summary>
        /// A null point gives x and y of 0. z always comes from the vehicle's current position, so
        /// tweens to these points keep the vehicle at its own depth.
        /// </summary>
        private Vector3 GetPointPosition(GameObject point)
        {
            Vector3 pont = Vector3.zero;
            if (point != null)
            {
                pont = point.gameObject.transform.position;
            }
            pont.z = gameObject.transform.position.z;
            return pont;
        }

        /// <summary>
        /// Like the arrival and leave getters, this falls back to the current position when no
        /// waypoint or point is set, so a tween to it does not move the vehicle.
        /// </summary>
        public Vector3 GetStartPoint()
        {
            if (VehicleData.CurrnetWayPoint == null || VehicleData.CurrnetWayPoint.StartPoint == null)
            {
                return gameObject.transform.position;
            }
            return GetPointPosition(VehicleData.CurrnetWayPoint.StartPoint);
        }

        public Vector3 GetArrivalPoint()
        {
            if (VehicleData.CurrnetWayPoint == null || VehicleData.CurrnetWayPoint.ArrivalPoint == null)
            {
                return gameObject.transform.position;
            }
            return GetPointPosition(VehicleData.CurrnetWayPoint.ArrivalPoint);
        }

        public Vector3 GetLeavePoint()
        {
            if (VehicleData.CurrnetWayPoint == null || VehicleData.CurrnetWayPoint.LeavePoint == null)
            {
                return gameObject.transform.position;
            }
            return GetPointPosition(VehicleData.CurrnetWayPoint.LeavePoint);
        }

        /// <summary>
        /// value is 1-based: 1 returns the first additional point. 0, negative values, or values
        /// past the list count return the current position.
        /// </summary>
        public Vector3 GetAdditionalPoint(int value)
        {
            if (value > 0 && VehicleData.CurrnetWayPoint.AdditionalWayPoints.Count >= value)
            {
                return GetPointPosition(VehicleData.CurrnetWayPoint.AdditionalWayPoints[(value - 1)]);
            }
            return gameObject.transform.position;
        }

        private void SetRandomWaypoint()
        {
            if (VehicleData.VehicleWaypointList.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so any index from 0
                // to Count - 1 can be chosen. An empty list keeps the previous waypoint.
                VehicleData.CurrnetWayPoint = VehicleData.VehicleWaypointList[UnityEngine.Random.Range(0, VehicleData.VehicleWaypointList.Count)];
            }
        }

        /// <summary>
        /// OnTimer registers DriveOut as a timer straight away. This must therefore be called after
        /// the Reset that precedes DriveIn, or Reset's ClearAllTimers drops it. If the timer fires
        /// before arrival, DriveOut's own phase check ignores it.
        /// </summary>
        public void SetDriveOutCondition(DriveOutConditionE condition, int value)
        {
            _driveoutConditionValue = value;
            if (condition == DriveOutConditionE.OnTimer)
                AddTimer((int)value, DriveOut, false);
            _driveoutCondition = condition;
        }

        public void SetCurrentType(VehicleAiTypeE type)
        {
            VehicleData.NpcVehicleAiType = type;
        }

        public void SetSpawnTargets(NpcAiController.NpcAiTypeE spawnNpcTypes)
        {
            SpawmNpcTypesList.Clear();
            SpawmNpcTypesList.Add(spawnNpcTypes);
        }

        public void SetSpawnTargets(List<NpcAiController.NpcAiTypeE> spawnNpcTypes)
        {
            // Stores the caller's list itself, not a copy, so the single-type overload's Clear
            // also empties that list.
            SpawmNpcTypesList = spawnNpcTypes;
        }

        /// <summary>
        /// Also ends the investigation state of every NPC once no vehicle is on the level and no
        /// cop or doctor NPC remains.
        /// </summary>
        public virtual void Reset()
        {
            SetRandomWaypoint();
            this.gameObject.transform.position = GetStartPoint();
            spawnerName = string.Empty;
            UpdateFlip();
            VehiclePhase = DrivePhaseE.Reseted;
            ClearAllTimers();
            HideWheels();
            if (ZPivot != null)
            {
                float newz = Clip.transform.position.y;
                // The clip's depth is recomputed from the ZPivot's y, so it follows the vehicle's
                // new position.
                newz = GOManager.FixZIndex(ZPivot.transform.position.y);
                GOManager.SetZ(Clip, newz);
            }

            if (!NpcVehicleController.Instance.IsAnyCarOnLevel() && (NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Cop).Count <= 0 &&
                NpcController.GetSpecList(NpcAiController.NpcAiTypeE.Doctor).Count <= 0))
            {
                NpcController.GetNpcList().ForEach(e => e.StatusData.UnderInvestigation = false);
            }
        }

        /// <summary>
        /// Without a waypoint the scale is left as it was.
        /// </summary>
        private void UpdateFlip()
        {
            if (VehicleData.CurrnetWayPoint == null)
            {
                return;
            }
            if (VehicleData.CurrnetWayPoint.FlipVehicle)
            {
                gameObject.transform.localScale = new Vector3(-1, 1f, 1f);
                UpdateFlipTitle(-1);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                UpdateFlipTitle(1);
            }
        }

        private void UpdateFlipTitle(int flip)
        {
            if (ClipTitle != null)
            {
                ClipTitle.transform.localScale = new Vector3(flip, 1f, 1f);
            }
        }

        /// <summary>
        /// Subclasses check for the Reseted phase before calling this, and set DrivedIn themselves
        /// when their arrival tween ends. Both timers registered here stay until the next Reset.
        /// </summary>
        public virtual void DriveIn()
        {
            NpcSpawnedNpcList.Clear();
            AddTimer(5, RoadKill, false);
            AddTimer(10, CheckSpawnedNpcForNull, false);
            if ((VehicleData.NpcVehicleAiType == VehicleAiTypeE.AmbulanceCar) || (VehicleData.NpcVehicleAiType == VehicleAiTypeE.PoliceCar)
                || (VehicleData.NpcVehicleAiType == VehicleAiTypeE.SWATCar) || (VehicleData.NpcVehicleAiType == VehicleAiTypeE.SpecialAgentCar)
                || (VehicleData.NpcVehicleAiType == VehicleAiTypeE.BoatHorizontal) || (VehicleData.NpcVehicleAiType == VehicleAiTypeE.AmbulanceCar))
            {
                AudioController.Instance.PlayAudio(soundRadio, AudioController.ChannelTypeE.Effects, false, false);
                AudioController.Instance.PlayAudio(soundSiren, AudioController.ChannelTypeE.Effects, false, false);
            }

            VehiclePhase = DrivePhaseE.DrivingIn;
            ShowWheels();
        }

        public void RoadKill()
        {
            // && binds tighter than ||, so the method returns when CanRoadKill is off or the
            // vehicle is neither driving in nor driving out.
            if (!CanRoadKill || VehiclePhase != DrivePhaseE.DrivingIn && VehiclePhase != DrivePhaseE.DrivingOut)
            {
                return;
            }

            // The test sphere has radius 15 and sits 40 units left of and 10 units below the
            // vehicle's position, whatever its flip.
            Vector3 p = gameObject.transform.position;
            p.x -= 40f;
            p.y -= 10;
            Collider[] hitColliders = Physics.OverlapSphere(p, 15, 512);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (gameObject.GetInstanceID() != hitColliders[i].gameObject.GetInstanceID())
                {
                    NpcBase newNpc = NpcController.GetNpcFromObject(hitColliders[i].gameObject);
                    // Only live NPCs that are both killable and stunable are affected; others in
                    // the sphere are ignored.
                    if (newNpc != null && !newNpc.StatusData.IsDead)
                    {
                        if (newNpc.StatusData.IsKillable)
                        {
                            if (newNpc.StatusData.IsStunable)
                            {
                                // An NPC that is already stunned or in drunk sleep is killed as an
                                // accident, and its body is replaced by a road blood trace.
                                if (newNpc.StatusData.IsStuned || newNpc.StatusData.IsDrunkSleep)
                                {
                                    newNpc.StatusData.KilledWithAccident = true;
                                    newNpc.StatusData.IsReportedToCops = true;
                                    newNpc.StatusData.IsCovered = true;
                                    NpcController.KillNpc(newNpc);
                                    newNpc.ShowHorizontalRoadBloodTraceAndHideBody();
                                }
                                else if (UnityEngine.Random.Range(0, 12) >= 11)
                                {
                                    // Random.Range(0, 12) returns 0 to 11 and only 11 passes, so
                                    // an NPC that was still up has a 1 in 12 chance of being
                                    // killed.
                                    newNpc.StatusData.KilledWithAccident = true;
                                    newNpc.StatusData.IsReportedToCops = true;
                                    newNpc.StatusData.IsCovered = true;
                                    NpcController.KillNpc(newNpc);
                                    newNpc.ShowHorizontalRoadBloodTraceAndHideBody();
                                }
                                else
                                {
                                    // Otherwise the NPC is stunned, with 200 passed as the stun
                                    // value.
                                    newNpc.BaseAiComp.StoonNpc(newNpc.BaseAiComp.DefaultChain, 200);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until GenerateNpc has set Spawned. An NPC counts as gone when its clip is
        /// null or it is dead.
        /// </summary>
        public void CheckSpawnedNpcForNull()
        {
            if (VehiclePhase != DrivePhaseE.Spawned)
            {
                return;
            }
            int nullCnt = 0;
            foreach (var item in NpcSpawnedNpcList)
            {
                if (item.GetNpcCompsData().Clip == null || NpcStatusDataController.CompareToStatus(item, NpcStatusDataController.StatusE.IsDead))
                {
                    nullCnt++;
                }
            }

            // An empty spawned list gives 0 >= 0, so a spawn that produced nothing leads straight
            // to DriveOut. For OnCountSpawnedNpcNull with value 2 and three NPCs spawned, the
            // vehicle leaves once two are gone.
            if (_driveoutCondition == DriveOutConditionE.OnAllSpawnedNpcNull && nullCnt >= NpcSpawnedNpcList.Count)
            {
                DriveOut();
                return;
            }
            else if (_driveoutCondition == DriveOutConditionE.OnCountSpawnedNpcNull && nullCnt >= _driveoutConditionValue)
            {
                DriveOut();
                return;
            }
            else if (_driveoutCondition == DriveOutConditionE.OnFirstSpawnedNpcNull && nullCnt >= 1)
            {
                DriveOut();
                return;
            }
        }

        /// <summary>
        /// Activates every spawner whose type is in SpawmNpcTypesList and whose name matches
        /// spawnerName, or all of them when the name is empty. A type listed twice activates its
        /// spawners twice.
        /// </summary>
        public void GenerateNpc()
        {

            foreach (SpawnerNpc spawner in NpcSpawnerList)
            {
                foreach (NpcAiController.NpcAiTypeE nPCtype in SpawmNpcTypesList)
                {
                    if (spawner.NpcAiType == nPCtype)
                    {
                        if (spawner.name == spawnerName || spawnerName == string.Empty)
                        {
                            NpcSpawnedNpcList.AddRange(spawner.ActivateSpawn());
                        }
                    }
                }
            }
            // Spawned is set before the immediate drive-out check because the subclass DriveOut
            // overrides accept only DrivedIn or Spawned.
            VehiclePhase = DrivePhaseE.Spawned;
            if (_driveoutCondition == DriveOutConditionE.ImmediatleyAfterSpawn)
            {
                DriveOut();
            }
            HideWheels();
        }

        public abstract void DriveOut();

        /// <summary>
        /// Clears the spawn and timer lists, drops the vehicle data and destroys the clip object.
        /// </summary>
        public void Destruct()
        {
            Sirens = null;
            SmokeWheels = null;
            if (SpawmNpcTypesList != null)
                SpawmNpcTypesList.Clear();
            if (NpcSpawnerList != null)
                NpcSpawnerList.Clear();
            if (_timerList != null)
                _timerList.Clear();
            VehicleData = null;
            Destroy(Clip);
        }

        public void HideWheels()
        {
            if(wheels != null) {
                wheels.SetActive(false);
            }
        }

        public void ShowWheels()
        {
            if(wheels != null) {
                wheels.SetActive(true);
            }
        }

        public void OnStartDriveOut()
        {
            ShowWheels();
        }
    }
}
