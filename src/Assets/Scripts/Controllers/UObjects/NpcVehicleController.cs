/*
 * Keeps one registry of non-player vehicles, at most one per AI type, and drives them in and out
 * of the level on request. CreateNpcVehicle loads a prefab from Resources, attaches the AI
 * component for its type, parents it under the level's StaticZ container and registers it. The
 * query methods then read each vehicle's VehicleData subtypes and its VehiclePhase. Drive-in picks
 * one available vehicle of a subtype, gives it the NPC types to spawn and starts it, while the
 * destroy methods call Destruct and drop vehicles from the registry. Init must run before anything
 * is parented; CreateNpcVehicle calls it itself on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Random = UnityEngine.Random;
namespace Assets.Scripts.Controllers.UObjects
{
    public class NpcVehicleController
    {
        /// <summary>
        /// Shared instance used by all callers; Init writes the container fields through it.
        /// </summary>
        private static readonly NpcVehicleController _instance = new NpcVehicleController();
        public static NpcVehicleController Instance { get { return _instance; } }
        private GameObject _assetRoot;
        private GameObject _spawnersContainer;
        private GameObject _uObjContainer;
        private GameObject _staticZContainer;
        private bool _isInited;
        /// <summary>
        /// Keyed by AI type, so a second vehicle of a type already present is never created and
        /// removal always goes by type.
        /// </summary>
        private Dictionary<NpcVehicleBaseAi.VehicleAiTypeE, NpcVehicleBaseAi> npcVehicleList = new Dictionary<NpcVehicleBaseAi.VehicleAiTypeE, NpcVehicleBaseAi>();

        private NpcVehicleBaseAi npcVehicle;

        #region init
        public NpcVehicleController()
        {
        }

        /// <summary>
        /// Expects AssetRoot to hold Level, UObjectsContainer and StaticZ nested in that order;
        /// StaticZ is where every created vehicle is parented.
        /// </summary>
        public void Init()
        {
            _instance._assetRoot = GameObject.Find("AssetRoot");
            var level = _instance._assetRoot.GetChildByName("Level");
            _uObjContainer = level.GetChildByName("UObjectsContainer");
            _staticZContainer = _instance._uObjContainer.GetChildByName("StaticZ");
            _instance._isInited = true;
        }
        #endregion

        #region Create object and destroy object

        /// <summary>
        /// Does nothing when a vehicle of the same AI type is already registered or when no prefab
        /// exists under Resources/Objects.
        /// </summary>
        public void CreateNpcVehicle(NpcVehicleData data)
        {
            if (!_instance._isInited)
            {
                Init();
            }
            if (npcVehicleList.ContainsKey(data.NpcVehicleAiType))
                return;

            

            var clip = GOManager.LoadFromResources("Objects/" + data.ObjPath);

            if (clip == null)
            {
                Debug.Log("Clip is null: " + "Objects/" + data.ObjPath);
                return;
            }

            NpcVehicleBaseAi veh;

            // Several AI types share one component class, so the type itself is kept on
            // VehicleData rather than told apart by component; types not listed here return before
            // anything is initialised or registered.
            switch (data.NpcVehicleAiType)
            {
                case NpcVehicleBaseAi.VehicleAiTypeE.SWATCar:
                    veh = clip.AddComponent<NpcVehicleSWATCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.AmbulanceCar:
                    veh = clip.AddComponent<NpcVehicleAmbulanceCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.PoliceHelicopter:
                    veh = clip.AddComponent<PoliceVehicleHelicopterAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.PoliceChinookHelicopter:
                    veh = clip.AddComponent<PoliceVehicleHelicopterAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.MountedPoliceAi:
                    veh = clip.AddComponent<MountedPoliceAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.PoliceCar:
                    veh = clip.AddComponent<PoliceVehicleCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.RoofLift:
                    veh = clip.AddComponent<PoliceVehicleLiftAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcCivilLift:
                    veh = clip.AddComponent<PoliceVehicleLiftAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.BoatHorizontal:
                    veh = clip.AddComponent<NpcVehicleBoatCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.FireTruck:
                    veh = clip.AddComponent<FireTruckAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.SpecialAgentCar:
                    veh = clip.AddComponent<PoliceVehicleCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.PestControlCar:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.PlayerBodyguardCar:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.GoGoGirlsLimo:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.RacerLamborgini:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.Train:
                    veh = clip.AddComponent<NpcVehicleTrainAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcMadPickup:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcDogCar:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcPizzaCar:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcUFO:
                    veh = clip.AddComponent<NpcUFO>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcCadilacRedCar:
                    veh = clip.AddComponent<NpcVehiclePestControlAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcTank:
                    veh = clip.AddComponent<NpcVehicleTankAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcFlyingShip:
                    veh = clip.AddComponent<NpcFlyingShipAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcPoliceFlyingCar:
                    veh = clip.AddComponent<NpcPoliceFlyingCarAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcDuck:
                    veh = clip.AddComponent<NpcDuckAi>();
                    break;
                case NpcVehicleBaseAi.VehicleAiTypeE.NpcAss:
                    veh = clip.AddComponent<NpcAssAi>();
                    break;
                default:
                    return;
            }
            // Data is assigned before parenting and Init, and the vehicle is registered only after
            // Init returns, so an Init that throws leaves nothing in the registry.
            veh.VehicleData = data;

            clip.transform.parent = _instance._staticZContainer.transform;

            GOManager.SetScale(clip, Vector3.one);
            // Rotate takes data.Angle in degrees around Z; for example 90 turns the object a
            // quarter turn.
            clip.transform.Rotate(new Vector3(0, 0, data.Angle));
            veh.Init(clip);

            npcVehicleList.Add(veh.VehicleData.NpcVehicleAiType, veh);
        }

        /// <summary>
        /// True as soon as any vehicle is driving in or has driven in; vehicles only in the Spawned
        /// phase count just when checkSpawned is true. An empty registry gives false.
        /// </summary>
        public bool IsAnyCarOnLevel(bool checkSpawned = false)
        {
            foreach (var npcVehicle in npcVehicleList)
            {
                if (npcVehicle.Value.VehiclePhase == NpcVehicleBaseAi.DrivePhaseE.DrivedIn || npcVehicle.Value.VehiclePhase == NpcVehicleBaseAi.DrivePhaseE.DrivingIn || (npcVehicle.Value.VehiclePhase == NpcVehicleBaseAi.DrivePhaseE.Spawned && checkSpawned))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at vehicles tagged with the Police subtype and reports true when one of them
        /// carries Cop in its spawn list and is out of the Reseted phase that drive-in treats as
        /// available. Vehicles with a null spawn list are skipped.
        /// </summary>
        public bool CheckIfPoliceIsOnTheWay()
        {
            var vehiceList = new List<NpcVehicleBaseAi>();
            foreach (var npcVehicle in npcVehicleList)
            {
                var subType = npcVehicle.Value.VehicleData.NpcVehicleAiSubTypeList.Contains(NpcVehicleBaseAi.VehicleAiSubTypeE.Police);
                if (!subType)
                    continue;

                vehiceList.Add(npcVehicle.Value);
            }

            foreach (var npcVehicle in vehiceList)
            {
                if (npcVehicle.SpawmNpcTypesList != null && npcVehicle.SpawmNpcTypesList.Contains(NpcAiController.NpcAiTypeE.Cop) && npcVehicle.VehiclePhase != NpcVehicleBaseAi.DrivePhaseE.Reseted)
                {
                    return true;
                }
            }

            return false;

        }

        /// <summary>
        /// True when any vehicle tagged with subStat is in the given phase; false when no vehicle
        /// carries the subtype.
        /// </summary>
        public bool CheckSubStatOnLevel(NpcVehicleBaseAi.VehicleAiSubTypeE subStat, NpcVehicleBaseAi.DrivePhaseE phase)
        {
            var vehiceList = new List<NpcVehicleBaseAi>();

            foreach (var npcVehicle in npcVehicleList)
            {
                var subType = npcVehicle.Value.VehicleData.NpcVehicleAiSubTypeList.Contains(subStat);

                if (!subType)
                    continue;

                vehiceList.Add(npcVehicle.Value);
            }

            return vehiceList.Any(e => e.VehiclePhase == phase);
        }

        /// <summary>
        /// Removal goes by the argument's AI type, so whichever vehicle is registered under that
        /// type leaves the registry while Destruct runs on the argument; an unregistered type does
        /// nothing.
        /// </summary>
        public void DestructUObject(NpcVehicleBaseAi npcVehicle)
        {
            if (npcVehicleList.ContainsKey(npcVehicle.VehicleData.NpcVehicleAiType))
            {
                npcVehicleList.Remove(npcVehicle.VehicleData.NpcVehicleAiType);
                npcVehicle.Destruct();
            }
        }

        /// <summary>
        /// Destruct runs on every entry during the loop and the dictionary is cleared only
        /// afterwards, because removing keys inside the foreach would invalidate the enumerator.
        /// </summary>
        public void DestroyAllUObject()
        {
            foreach (var npcVehicleKey in npcVehicleList.Keys)
            {
                npcVehicleList[npcVehicleKey].Destruct();
            }

            npcVehicleList.Clear();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when no vehicle of this type is registered,
        /// unlike DriveOutByTypeVehicle, which checks first.
        /// </summary>
        public void DestroyUObject(NpcVehicleBaseAi.VehicleAiTypeE type)
        {
            npcVehicleList[type].Destruct();
            npcVehicleList.Remove(type);
        }


        /// <summary>
        /// Candidates are vehicles tagged with subType that sit in the Reseted phase; all other
        /// phases are skipped. A non-empty spawnerName is written to every candidate, not only the
        /// one finally chosen. Returns null when there is no candidate.
        /// </summary>
        public NpcVehicleBaseAi DriveInNpcVehicleSub(NpcVehicleBaseAi.VehicleAiSubTypeE subType, List<NpcAiController.NpcAiTypeE> npcTypeList,string spawnerName = "")
        {

            var vehiceList = new List<NpcVehicleBaseAi>();
            foreach (var npcVehicle in npcVehicleList)
            {
                var sub = npcVehicle.Value.VehicleData.NpcVehicleAiSubTypeList.Contains(subType);

                if (!sub)
                    continue;

                if (npcVehicle.Value.VehiclePhase != NpcVehicleBaseAi.DrivePhaseE.Reseted)
                    continue;

                if (spawnerName != string.Empty)
                {
                    npcVehicle.Value.spawnerName = spawnerName;
                }

                vehiceList.Add(npcVehicle.Value);
            }

            return DriveInProcess(vehiceList, npcTypeList);
        }
        /// <summary>
        /// Picks uniformly with Random.Range, whose integer upper bound is exclusive. If the pick
        /// is NpcAss, Range(0, 100) &gt; 30 holds for 69 of 100 values, and then a non-NpcAss
        /// candidate is drawn instead when one exists. With three candidates, one of them NpcAss,
        /// it stays chosen with chance 1/3 × 31/100, about 10%.
        /// </summary>
        private NpcVehicleBaseAi DriveInProcess(List<NpcVehicleBaseAi> availVehicles, List<NpcAiController.NpcAiTypeE> npcTypeList)
        {
            NpcVehicleBaseAi vehicle = null;
            if (availVehicles.Count > 0)
            {
                vehicle = availVehicles[UnityEngine.Random.Range(0, availVehicles.Count)];

                if (vehicle.VehicleData.NpcVehicleAiType == NpcVehicleBaseAi.VehicleAiTypeE.NpcAss && UnityEngine.Random.Range(0, 100) > 30)
                {
                    var nonAssVeicle = availVehicles.Where(veh => !(veh.VehicleData.NpcVehicleAiType == NpcVehicleBaseAi.VehicleAiTypeE.NpcAss)).ToList();

                    if(nonAssVeicle.Count > 0)
                    {
                        vehicle = nonAssVeicle[UnityEngine.Random.Range(0, nonAssVeicle.Count)];
                    }
                }

                if (vehicle != null)
                {
                    // Spawn targets are set before DriveIn starts the vehicle.
                    vehicle.SetSpawnTargets(npcTypeList);
                    vehicle.DriveIn();
                    return vehicle;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls DriveOut on every vehicle with this subtype whatever its phase, Reseted included.
        /// </summary>
        public void DriveOutBySubVehicle(NpcVehicleBaseAi.VehicleAiSubTypeE type)
        {
            foreach (var npcVehicle in npcVehicleList)
            {
                if (npcVehicle.Value.VehicleData.NpcVehicleAiSubTypeList.Contains(type))
                {
                    npcVehicle.Value.DriveOut();
                }
            }
        }

        /// <summary>
        /// Does nothing when no vehicle of this type is registered.
        /// </summary>
        public void DriveOutByTypeVehicle(NpcVehicleBaseAi.VehicleAiTypeE type)
        {
            if (npcVehicleList.ContainsKey(type))
            {
                npcVehicleList[type].DriveOut();
            }
        }

        #endregion
    }
}
