/*
 * Keeps a single registry of the level's interactive scene objects, each built by attaching a
 * behaviour component to a prefab loaded from Resources. CreateUObj is the entry point: it runs
 * Init lazily to find the level containers, picks the component through the GetUObjByType switch,
 * sets it up and files it in one of two lists. AnimatedObject instances go to a separate furniture
 * list, so the player-use, sign and lookup methods skip them, while GetList and the destroy
 * methods still include them. LockBlockedNodes marks pathfinding nodes under an object's "Used"
 * colliders as locked and sends NPCs on those nodes back to their default behaviour.
 * DestroyAllUObject empties every list between levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Item;
using Assets.Scripts.Weapons;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.Game.AchievementController;

namespace Assets.Scripts.Controllers.UObjects
{
    [ExecuteInEditMode]
    public class UObjectsController
    {
        /// <summary>
        /// Categories that CompareToStatus can test an object against; the value no is not handled
        /// there, so testing against it always gives false.
        /// </summary>
        public enum UObjStatus
        {
            no,
            door,
            newspaper
        }

        public UObjectsController()
        {}

        /// <summary>
        /// Built once when the type is first used; every public member is static and forwards to
        /// this instance, so all callers share the same lists and containers.
        /// </summary>
        private readonly static UObjectsController _instance = new UObjectsController();

        public static UObjectsController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Scene objects found by Init; they stay null until Init has run, so the container getters
        /// below return null before the first Init or CreateUObj call.
        /// </summary>
        private GameObject _assetRoot;
        private GameObject _spawnersContainer;
        private GameObject _uObjContainer;

        private GameObject _dynamicZContainer;
        private GameObject _staticZContainer;

        /// <summary>
        /// Usable objects of every type except AnimatedObject; the use, sign, range and lookup
        /// methods iterate only this list.
        /// </summary>
        private List<UObjectBase> UObjectsList = new List<UObjectBase>();
        /// <summary>
        /// Objects created with the AnimatedObject type; they are returned by GetList and destroyed
        /// with the rest but never used or looked up by the player-facing methods.
        /// </summary>
        private List<UObjectBase> _furnitureList = new List<UObjectBase>();
        /// <summary>
        /// Filled only by GetUObjByType for the HideBody type, so ShowHideBodyTraps reaches just
        /// those objects; an object here is also in UObjectsList.
        /// </summary>
        private List<UObjectBase> HideBodyList = new List<UObjectBase>();
        /// <summary>
        /// Filled through AddTeleportToLockList, which refuses duplicates, and emptied only by
        /// DestroyAllUObject.
        /// </summary>
        private List<UObjectBase> _teleportsToLockList = new List<UObjectBase>();
        
        private bool _isInited;
        /// <summary>
        /// Static and shared by all calls. Holds the nodes locked by the latest LockBlockedNodes call.
        /// </summary>
        private static List<TargetMono> _blockedNoders = new List<TargetMono>();

        /// <summary>
        /// Resolves the hierarchy AssetRoot, then Level, then UObjectsContainer with its DynamicZ
        /// and StaticZ children, and moves the container to z -10 before setting the flag.
        /// CreateUObj calls this itself when the flag is false, so explicit calls only matter for
        /// reaching the containers before any object exists.
        /// </summary>
        public static void Init()
        {
            _instance._assetRoot = GameObject.Find("AssetRoot");
            GameObject levelContainer = GOManager.GetChildByName(_instance._assetRoot, "Level");

            _instance._uObjContainer = GOManager.GetChildByName(levelContainer, "UObjectsContainer");
            GOManager.SetZ(_instance._uObjContainer, -10f, true);
            _instance._dynamicZContainer = GOManager.GetChildByName(_instance._uObjContainer, "DynamicZ");
            _instance._staticZContainer = GOManager.GetChildByName(_instance._uObjContainer, "StaticZ");
            _instance._isInited = true;
        }

        /// <summary>
        /// Loads the prefab at "Objects/" + objPath, attaches the component chosen by uObjAiType
        /// and runs its setup in a fixed order: Init on the clip, name, tag, required and spawned
        /// items, extra params, then transform and z. Returns null and logs when the prefab cannot
        /// be loaded. Example: objPath "Kitchen/Fridge" loads "Objects/Kitchen/Fridge" and names
        /// the clip "Kitchen/Fridge".
        /// </summary>
        public static UObjectBase CreateUObj(Vector2 position, string objPath, UObjectBase.ObjectAiTypeE uObjAiType, 
            ItemTemplate.ItemTidE requiredTid, ItemTemplate.ItemTidE spawnedItem, bool dynamicContainer, float zCoord, ObjectLayout layout, string tag = "")
        {
            if (!_instance._isInited)
                Init();

            GameObject clip = GOManager.LoadFromResources("Objects/" + objPath, null);
            if (clip == null)
            {
                Debug.Log("Clip is null: Objects/" + objPath);
                return null;
            }

            // GetUObjByType adds the component to the loaded clip and, for HideBody, also records
            // it in HideBodyList before the object is filled in.
            UObjectBase uobj = GetUObjByType(clip, uObjAiType);
            uobj.aiType = uObjAiType;
            // Init receives the clip before Clip is used on the next line, so this call has to
            // come before any step that touches uobj.Clip.
            uobj.Init(clip);
            uobj.Clip.name = objPath;
            uobj.AddTag(tag);

            uobj.SetRequiredItem(requiredTid);
            uobj.SetSpawnedItem(spawnedItem);

            uobj.GetUObjAdditionalParams();

            // Position is written with z 90 and scale reset to one; UpdateZCoord below then
            // applies the container choice, zCoord and layout passed by the caller.
            GOManager.SetPosition(uobj.Clip, new Vector3(position.x, position.y, 90f), false);
            GOManager.SetScale(uobj.Clip, Vector3.one);

            // Ensures the clip has at least one BoxCollider, adding a default one only when none
            // is present so an existing collider's size is kept.
            BoxCollider collider = uobj.Clip.GetComponent<BoxCollider>();
            if (collider == null)
                uobj.Clip.AddComponent<BoxCollider>();

            uobj.UpdateZCoord(dynamicContainer, zCoord, layout);

            // In edit mode the object is parented under a TestRoot object, which is created on
            // first need, so it has a place in the hierarchy without the game running.
            if (!Application.isPlaying)
            {
                GameObject testRoot = GameObject.Find("TestRoot");
                if (testRoot == null)
                    testRoot = new GameObject("TestRoot");

                GOManager.SetParent(testRoot, uobj.Clip, false);
            }

            // The list chosen here decides which controller methods can see the object later; see
            // the field comments above.
            if (uobj.aiType != UObjectBase.ObjectAiTypeE.AnimatedObject)
                _instance.UObjectsList.Add(uobj);
            else
                _instance._furnitureList.Add(uobj);

            return uobj;
        }

        /// <summary>
        /// Returns the live list itself, so a caller's changes affect the controller's state
        /// directly.
        /// </summary>
        public static List<UObjectBase> GetTeleportsToLockList()
        {
            return _instance._teleportsToLockList;
        }
        /// <summary>
        /// Compares by reference and adds only when the object is not yet present; returns true
        /// when added, false for a duplicate. On an empty list All is true, so the first call
        /// always adds.
        /// </summary>
        public static bool AddTeleportToLockList(UObjectBase uobj)
        {
            if (_instance._teleportsToLockList.All(e => e != uobj))
            {
                _instance._teleportsToLockList.Add(uobj);
                return true;
            }

            return false;
        }

        public static GameObject GetDynamicContainer()
        {
            return _instance._dynamicZContainer;
        }
        public static GameObject GetStaticContainer()
        {
            return _instance._staticZContainer;
        }

        /// <summary>
        /// Maps each ObjectAiTypeE value to the behaviour component added to the clip; a type with
        /// no case adds nothing and returns null. New AI types must get a case here to be created
        /// by CreateUObj.
        /// </summary>
        private static UObjectBase GetUObjByType(GameObject clip, UObjectBase.ObjectAiTypeE uObjAiType)
        {
            switch (uObjAiType)
            {
                case UObjectBase.ObjectAiTypeE.GasTrap:
                    return clip.AddComponent<UObjGasAi>();
                case UObjectBase.ObjectAiTypeE.DoorsNormal:
                    return clip.AddComponent<UObjDoorsAi>();
                case UObjectBase.ObjectAiTypeE.TreeTrap:
                    return clip.AddComponent<UObjTreeAi>();
                case UObjectBase.ObjectAiTypeE.BedCover:
                    return clip.AddComponent<UObjBedCoverAi>();
                case UObjectBase.ObjectAiTypeE.Newspaper:
                    return clip.AddComponent<UObjNewsPaperAi>();
                case UObjectBase.ObjectAiTypeE.PsychoTrigger:
                    return clip.AddComponent<UObjPsychoAi>();
                case UObjectBase.ObjectAiTypeE.BookshelfTrap:
                    return clip.AddComponent<UObjBookshelfAi>();
                case UObjectBase.ObjectAiTypeE.FireExTrap:
                    return clip.AddComponent<UObjFireExAi>();
                case UObjectBase.ObjectAiTypeE.ElectricBoxTrap:
                    return clip.AddComponent<UObjElectricBoxAi>();
                case UObjectBase.ObjectAiTypeE.Window:
                    return clip.AddComponent<UObjActiveWindowAi>();
                case UObjectBase.ObjectAiTypeE.ItemSpawner:
                    return clip.AddComponent<UObjItemSpawnerAi>();
                case UObjectBase.ObjectAiTypeE.Telephone:
                    return clip.AddComponent<UObjTelephoneAi>();
                case UObjectBase.ObjectAiTypeE.Refrigerator:
                    return clip.AddComponent<UObjKillAndHideBodyAi>();
                case UObjectBase.ObjectAiTypeE.Hatchway:
                    return clip.AddComponent<UObjHatchwayAi>();
                // The only case with extra work: HideBody components are also recorded so
                // ShowHideBodyTraps can toggle their signs as a group.
                case UObjectBase.ObjectAiTypeE.HideBody:
                    {
                        var retVal = clip.AddComponent<UObjHideBodyAi>();
                        _instance.HideBodyList.Add(retVal);
                        return retVal;
                    } 
                case UObjectBase.ObjectAiTypeE.FireBarrelTrap:
                    return clip.AddComponent<UObjFireBarrelAi>();
                case UObjectBase.ObjectAiTypeE.Blood:
                    return clip.AddComponent<UObjBloodAi>();
                case UObjectBase.ObjectAiTypeE.CarHorisontal:
                    return clip.AddComponent<CarHorisontalAi>();
                case UObjectBase.ObjectAiTypeE.CarVertical:
                    return clip.AddComponent<CarVerticalAi>();
                case UObjectBase.ObjectAiTypeE.BombWithRemoteControll:
                    return clip.AddComponent<UObjBombWithRemoteControlAi>();
                case UObjectBase.ObjectAiTypeE.Summoner:
                    return clip.AddComponent<UObjSummonerAi>();
                case UObjectBase.ObjectAiTypeE.InflictDamageTimer:
                    return clip.AddComponent<UObjInflictDamageTimerAi>();
                case UObjectBase.ObjectAiTypeE.KillAndHideBodyAfterFall:
                    return clip.AddComponent<UObjKillAndHideBodyAfterFallAi>();
                case UObjectBase.ObjectAiTypeE.DoorWithCollider:
                    return clip.AddComponent<UObjDoorWithColiderAi>();
                case UObjectBase.ObjectAiTypeE.FireBBQ:
                    return clip.AddComponent<UObjFireBBQAi>();
                // AnimatedObject components are created here like any other type; CreateUObj then
                // files them in the furniture list instead of UObjectsList.
                case UObjectBase.ObjectAiTypeE.AnimatedObject:
                    return clip.AddComponent<UObjAnimatedObject>();
                case UObjectBase.ObjectAiTypeE.InflictDamageInstant:
                    return clip.AddComponent<UObjInflictDamageInstantAi>();
                case UObjectBase.ObjectAiTypeE.RunRoofKonga:
                    return clip.AddComponent<UObjRunRoofKongaAi>();
                case UObjectBase.ObjectAiTypeE.SwimmingPoolEnter:
                    return clip.AddComponent<UObjSwimmingPoolEnterAi>();
                case UObjectBase.ObjectAiTypeE.RoofFan:
                    return clip.AddComponent<UObjRoofFanAi>();
                case UObjectBase.ObjectAiTypeE.RoofBreach:
                    return clip.AddComponent<UObjRoofBreachAi>();
                case UObjectBase.ObjectAiTypeE.RoofBungalow:
                    return clip.AddComponent<UObjRoofBungalowAi>();
                case UObjectBase.ObjectAiTypeE.RoofBreakRope:
                    return clip.AddComponent<UObjRoofBreakRopeAi>();
                case UObjectBase.ObjectAiTypeE.HorseTrap:
                    return clip.AddComponent<UObjHorseAi>();
                case UObjectBase.ObjectAiTypeE.ToiletTrap:
                    return clip.AddComponent<UObjToiletAi>();
                case UObjectBase.ObjectAiTypeE.LogsTrap:
                    return clip.AddComponent<UObjLogsAi>();
                case UObjectBase.ObjectAiTypeE.PoisonedFood:
                    return clip.AddComponent<UObjPoisonedFoodAi>();
                case UObjectBase.ObjectAiTypeE.SawTrap:
                    return clip.AddComponent<UObjSawAi>();
                case UObjectBase.ObjectAiTypeE.TowerTrap:
                    return clip.AddComponent<UObjTowerAi>();
                case UObjectBase.ObjectAiTypeE.DoorWithColiderLocked:
                    return clip.AddComponent<UObjDoorWithColiderLockedAi>();
                case UObjectBase.ObjectAiTypeE.FireTent:
                    return clip.AddComponent<UObjFireTentAi>();
                case UObjectBase.ObjectAiTypeE.Campfire:
                    return clip.AddComponent<UObjCampfireAi>();
                case UObjectBase.ObjectAiTypeE.Motorcycle:
                    return clip.AddComponent<UObjMotorcycleAi>();
                case UObjectBase.ObjectAiTypeE.VegasLamborgini:
                    return clip.AddComponent<UObjVegasCarAi>();
                case UObjectBase.ObjectAiTypeE.VegasLamborginiBow:
                    return clip.AddComponent<UObjVegasCarBow>();
                case UObjectBase.ObjectAiTypeE.VegasWindow:
                    return clip.AddComponent<UObjVegasWindow>();
                case UObjectBase.ObjectAiTypeE.FrightenFire:
                    return clip.AddComponent<UObjFrightenFireAi>();
                case UObjectBase.ObjectAiTypeE.SmokeGranade:
                    return clip.AddComponent<UObjSmokeTrapAi>();
                case UObjectBase.ObjectAiTypeE.StrunningBomb:
                    return clip.AddComponent<UObjStunningBombTimerAi>();
                case UObjectBase.ObjectAiTypeE.LawnMower:
                    return clip.AddComponent<UObjLawnMowerAi>();
                case UObjectBase.ObjectAiTypeE.Wire:
                    return clip.AddComponent<UObjWireAi>();
                case UObjectBase.ObjectAiTypeE.Panda:
                    return clip.AddComponent<UObjPandaAi>();
                case UObjectBase.ObjectAiTypeE.Bull:
                    return clip.AddComponent<UObjBullAi>();
                case UObjectBase.ObjectAiTypeE.Water:
                    return clip.AddComponent<UObjWaterAi>();
                case UObjectBase.ObjectAiTypeE.BortBreach:
                    return clip.AddComponent<UObjBortBreachAi>();
                case UObjectBase.ObjectAiTypeE.SwimmingPoolPipeEnter:
                    return clip.AddComponent<UObjSwimmingPoolPipeEnterAi>();
                case UObjectBase.ObjectAiTypeE.NeonFloor:
                    return clip.AddComponent<UObjNeonFloorAi>();
                case UObjectBase.ObjectAiTypeE.Trap:
                    return clip.AddComponent<UObjTrapAi>();
                case UObjectBase.ObjectAiTypeE.PoisonInjection:
                    return clip.AddComponent<UObjPoisonInjectionAi>();
                case UObjectBase.ObjectAiTypeE.SharkAttack:
                    return clip.AddComponent<UObjSharkAttack>();
                case UObjectBase.ObjectAiTypeE.TutorialArrow:
                    return clip.AddComponent<UObjTutorialArrowAi>();
                case UObjectBase.ObjectAiTypeE.SpotLightLeft:
                    return clip.AddComponent<SpotLightLeftAi>();
                case UObjectBase.ObjectAiTypeE.SpotLightRight:
                    return clip.AddComponent<SpotLightRightAi>();
                case UObjectBase.ObjectAiTypeE.OutsideVehicleLeftToRight:
                    return clip.AddComponent<UObjOutsideVehicleLeftToRight>();
                case UObjectBase.ObjectAiTypeE.OutsideVehicleRightToLeft:
                    return clip.AddComponent<UObjOutsideVehicleRightToLeft>();
                case UObjectBase.ObjectAiTypeE.RoomFire:
                    return clip.AddComponent<UObjRoomFireAi>();
                case UObjectBase.ObjectAiTypeE.Tornado:
                    return clip.AddComponent<UObjTornadoAi>();
                case UObjectBase.ObjectAiTypeE.Sharknado:
                    return clip.AddComponent<UObjSharknado>();
                case UObjectBase.ObjectAiTypeE.Shotgun:
                    return clip.AddComponent<UObjShotgun>();
                case UObjectBase.ObjectAiTypeE.AcidSmokeTrap:
                    return clip.AddComponent<UObjAcidSmokeTrapAi>();
                case UObjectBase.ObjectAiTypeE.HalloweenTorture:
                    return clip.AddComponent<UObjTorture>();
                case UObjectBase.ObjectAiTypeE.DoorBus:
                    return clip.AddComponent<UObjDoorBusAi>();
                case UObjectBase.ObjectAiTypeE.NinjaSmokeGrenade:
                    return clip.AddComponent<UObjNinjaSmokeGrenadeAi>();
                case UObjectBase.ObjectAiTypeE.WoodmanSaw:
                    return clip.AddComponent<UObjWoodmanSawAi>();
                case UObjectBase.ObjectAiTypeE.BillBoard:
                    return clip.AddComponent<UObjBillboardAi>();
                case UObjectBase.ObjectAiTypeE.Fume:
                    return clip.AddComponent<UObjFumeAi>();
                case UObjectBase.ObjectAiTypeE.Escalator:
                    return clip.AddComponent<UObjEscalatorAi>();
                case UObjectBase.ObjectAiTypeE.Knight:
                    return clip.AddComponent<UObjKnightAi>();
                case UObjectBase.ObjectAiTypeE.YachtWindowsLights:
                    return clip.AddComponent<UObjYachtWindowsLights>();
                case UObjectBase.ObjectAiTypeE.PartyBusEnvironment:
                    return clip.AddComponent<UObjPartyBusEnvironment>();
                case UObjectBase.ObjectAiTypeE.OutsideVehicleLeftToRightFast:
                    return clip.AddComponent<UObjOutsideVehicleLeftToRightFast>();
                case UObjectBase.ObjectAiTypeE.ElectricGate:
                    return clip.AddComponent<UObjElectricGateAi>();
                case UObjectBase.ObjectAiTypeE.RobotTrap:
                    return clip.AddComponent<UObjRobotTrapAi>();
                case UObjectBase.ObjectAiTypeE.GreenLight:
                    return clip.AddComponent<UObjGreenLight>();
                case UObjectBase.ObjectAiTypeE.Hydrant:
                    return clip.AddComponent<UObjHydrantAi>();
                case UObjectBase.ObjectAiTypeE.UObjOutsideFlyRightToLeft:
                    return clip.AddComponent<UObjOutsideFlyRightToLeft>();
                case UObjectBase.ObjectAiTypeE.ZombieTrap:
                    return clip.AddComponent<UObjTrapZombieAi>();
                case UObjectBase.ObjectAiTypeE.AnimatedObjectRandomTime:
                    return clip.AddComponent<UObjAnimatedObjectRandomTime>();
                case UObjectBase.ObjectAiTypeE.BusExplosion:
                    return clip.AddComponent<UObjBusExplosionAi>();
                case UObjectBase.ObjectAiTypeE.HippyBus:
                    return clip.AddComponent<UObjHippyBusAi>();
                case UObjectBase.ObjectAiTypeE.Tentacle:
                    return clip.AddComponent<UObjTentacleAi>();
                case UObjectBase.ObjectAiTypeE.Eye:
                    return clip.AddComponent<UObjEyeAi>();
                case UObjectBase.ObjectAiTypeE.YachtSmoke:
                    return clip.AddComponent<UObjYachtSmoke>();
                case UObjectBase.ObjectAiTypeE.Tank:
                    return clip.AddComponent<UObjTankAi>();
                case UObjectBase.ObjectAiTypeE.DestructableBarrier:
                    return clip.AddComponent<UObjDestructableBarrier>();
                case UObjectBase.ObjectAiTypeE.Hologram:
                    return clip.AddComponent<UObjHologramAi>();
                case UObjectBase.ObjectAiTypeE.SwampMan:
                    return clip.AddComponent<UObjSwampManAi>();
            }
            return null;
        }

        /// <summary>
        /// Finds pathfinding nodes near obj, activates its "Used" child and locks every node that
        /// lies inside one of that child's BoxColliders. A rescan is then requested and NPCs on the
        /// locked nodes are redirected. The static result list is cleared first, so it reflects
        /// only this call; nodes locked by earlier calls keep their Locked and Masked state.
        /// </summary>
        public static void LockBlockedNodes(UObjectBase obj)
        {
            _blockedNoders.Clear();
            // The search radius is twice the activation radius; for example ActivationRadius 40
            // gives 80. When that finds nothing, a fixed radius of 150 is tried once.
            List<TargetMono> nodes = GetNodesInRange(obj, 2*obj.ActivationRadius);
            if (nodes.Count == 0)
            {
                nodes = GetNodesInRange(obj, 150);
            }
            
            GameObject used = GOManager.GetChildByName(obj.Clip, "Used");
            used.SetActive(true);

            // Every BoxCollider on the "Used" child counts as a blocker, so one object can cover
            // several separate areas.
            BoxCollider[] blockers = used.GetComponents<BoxCollider>();
            foreach (BoxCollider blocker in blockers)
            {
                foreach (TargetMono targetMono in nodes)
                {
                    // Bounds.Contains tests all three axes, so a node's z must also fall inside
                    // the blocker's bounds. A node inside several blockers is added once.
                    if (blocker.bounds.Contains(targetMono.transform.position))
                    {
                        if (!_blockedNoders.Contains(targetMono))
                            _blockedNoders.Add(targetMono);
                        targetMono.Masked(true);
                        targetMono.Locked = true;
                    }
                }
            }

            // The rescan is requested after all locks are set, so it sees the full set of nodes
            // locked by this call.
            TargetController.NeedRescanAstar();

            // Runs last, once _blockedNoders has been filled by this call.
            ChangePathIfNodeBlocked();
        }

        /// <summary>
        /// Distance is measured from the object's raycast position; Vector2.Distance converts both
        /// Vector3 values to Vector2, so z is ignored and only x and y count. The comparison is
        /// strict, so a node exactly at radius is left out.
        /// </summary>
        private static List<TargetMono> GetNodesInRange(UObjectBase center, float radius)
        {
            Vector3 cntr = center.GetRaycastPosition();

            List<TargetMono> nodes = TargetController.GetAllTargets().Where(n => Vector2.Distance(cntr, n.transform.position) < radius).ToList();
            return nodes;
        }

        /// <summary>
        /// Walks the nodes collected by the latest LockBlockedNodes call.
        /// </summary>
        private static void ChangePathIfNodeBlocked()
        {
            // Only living NPCs are restarted; nodes without an NPC or with a dead one are skipped.
            foreach (TargetMono nodeOut in _blockedNoders)
            {
                if (nodeOut.CurrentNpc != null && !nodeOut.CurrentNpc.StatusData.IsDead)
                    nodeOut.CurrentNpc.BaseAiComp.LaunchDefaultBeh();
            }
        }

        /// <summary>
        /// Matches by Unity instance ID of the clip and returns the first match, or null. Only
        /// UObjectsList is searched, so furniture objects are never found here.
        /// </summary>
        public static UObjectBase GetUObjFromObject(GameObject uObj)
        {
            foreach (UObjectBase activeUObject in _instance.UObjectsList)
            {
                if (activeUObject.Clip.GetInstanceID() == uObj.GetInstanceID())
                    return activeUObject;
            }
            return null;
        }

        /// <summary>
        /// Returns the first object of that type in creation order, or null. Because AnimatedObject
        /// instances are never in UObjectsList, asking for that type returns null.
        /// </summary>
        public static UObjectBase GetUObjFromListByType(UObjectBase.ObjectAiTypeE UObjType)
        {
            foreach (UObjectBase activeUObject in _instance.UObjectsList)
            {
                if (activeUObject.aiType == UObjType)
                    return activeUObject;

            }
            return null;
        }

        /// <summary>
        /// Only UObjectsList is reset; until IsPlayerInRange is set true again, UseAllInRange and
        /// UseAllKillAndHideBodyInRange use nothing.
        /// </summary>
        public static void ResetPlayerInRangeForAll()
        {
            foreach (UObjectBase activeUObject in _instance.UObjectsList)
                activeUObject.IsPlayerInRange = false;
        }

        /// <summary>
        /// Uses every object in UObjectsList that can be used, has the player in range and has its
        /// required item, and returns how many were used. An index loop is used, so the count is
        /// re-read on each pass. Each use reports a UseTrap achievement event; objects that are not
        /// doors and are not window, pool-entry or newspaper types also report -1 to
        /// PassLevelWithoutTraps.
        /// </summary>
        public static int UseAllInRange()
        {
            int res = 0;
            for (int i = 0; i < _instance.UObjectsList.Count; i++)
            {
                UObjectBase uObj = _instance.UObjectsList[i];
                if(uObj != null && uObj.CanBeUsed() && uObj.IsPlayerInRange && uObj.RequiredItemStatus())
                {
                    uObj.Use();
                    res += 1;
                    AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.UseTrap);
                    // CompareToStatus matches by exact runtime type name, so this exemption covers
                    // only those listed class names, plus any object whose IsDoor is true.
                    if(!uObj.IsDoor && !(CompareToStatus(uObj, UObjStatus.door) || CompareToStatus(uObj, UObjStatus.newspaper)))
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.PassLevelWithoutTraps, -1);                    
                }
            }
            return res;
        }

        /// <summary>
        /// Builds a new list, UObjectsList entries first and then furniture, so adding to or
        /// removing from the result leaves the controller's lists unchanged; the objects themselves
        /// are shared.
        /// </summary>
        public static List<UObjectBase> GetList()
        {
            List<UObjectBase> retVal = new List<UObjectBase>(_instance.UObjectsList);
            retVal.AddRange(_instance._furnitureList);
            return retVal;
        }

        /// <summary>
        /// Null is ignored. The object is removed from both main lists before Destruct runs; Remove
        /// on a list that lacks it has no effect, so the caller need not know which list holds it.
        /// </summary>
        public static void DestructUObject(UObjectBase uobj)
        {
            if (uobj == null)
                return; 

            _instance.UObjectsList.Remove(uobj);
            _instance._furnitureList.Remove(uobj);
            uobj.Destruct();
        }

        /// <summary>
        /// Destructs every object in both lists and then clears all four lists and the blocked-node
        /// list. Init state and the found containers are kept, so objects created afterwards reuse
        /// them without another Init.
        /// </summary>
        public static void DestroyAllUObject()
        {
            (_instance.UObjectsList).ForEach(e => e.Destruct());
            (_instance._furnitureList).ForEach(e => e.Destruct());

            _instance.UObjectsList.Clear();
            _instance._furnitureList.Clear();

            _instance._teleportsToLockList.Clear();
            _instance.HideBodyList.Clear();
            _blockedNoders.Clear();
        }

        /// <summary>
        /// Objects whose GetLocked returns true are skipped, while HideAllTypeSign below hides
        /// signs on every object regardless of lock.
        /// </summary>
        public static void ShowAllTypeSign()
        {
            _instance.UObjectsList.ForEach(e =>
                {
                    if(!e.GetLocked())
                        e.ShowUObjTypeSign();
                });
        }

        public static void HideAllTypeSign()
        {
            _instance.UObjectsList.ForEach(e => e.HideUObjTypeSign());
        }

        /// <summary>
        /// Acts only on HideBody objects. Showing forces the animation named by the enum value
        /// UObjTrashSign, passed as its string name; hiding removes the forced animation and the
        /// type sign together.
        /// </summary>
        public static void ShowHideBodyTraps(bool show)
        {
            if (show)
                _instance.HideBodyList.ForEach(trap =>
                {
                    trap.ShowForcedUObjTypeAnimation(UObjectBase.UObjTypeAnimationE.UObjTrashSign.ToString());                   
                });
            else
                _instance.HideBodyList.ForEach(trap =>
                {
                    trap.HideForcedUObjTypeAnimation();
                    trap.HideUObjTypeSign();
                });
        }

        /// <summary>
        /// Same checks and counting as UseAllInRange, restricted to objects whose weapon type is
        /// KillAndHideBodyAfterFallAndCarriedBody or HideBody. Here only IsDoor exempts an object
        /// from the PassLevelWithoutTraps -1 report.
        /// </summary>
        public static int UseAllKillAndHideBodyInRange()
        {
            int res = 0;
            for (int i = 0; i < _instance.UObjectsList.Count; i++)
            {
                UObjectBase uObj = _instance.UObjectsList[i];
                if (uObj != null && uObj.CanBeUsed() && uObj.IsPlayerInRange && uObj.RequiredItemStatus())
                {
                    // GetWeapon is called for every object that passes the range and item checks,
                    // so each candidate in UObjectsList must return a weapon here.
                    if (uObj.GetWeapon().WeaponType.Equals(Weapon.WeaponTypeE.KillAndHideBodyAfterFallAndCarriedBody) || uObj.GetWeapon().WeaponType.Equals(Weapon.WeaponTypeE.HideBody))
                    {
                        uObj.Use();
                        res += 1;
                        AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.UseTrap);
                        if (!uObj.IsDoor)
                            AchievementController.Instance.ProcessAchievement(SteamStatsAndAchievements.EClientGameState.PassLevelWithoutTraps, -1);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns false for null. The door category matches the window, swimming pool entry and
        /// swimming pool pipe entry types, and the newspaper category matches the newspaper type.
        /// Matching compares the exact runtime class name, so a subclass with another name does not
        /// match. Example: a UObjActiveWindowAi tested against door returns true.
        /// </summary>
        public static bool CompareToStatus(UObjectBase uObj, UObjStatus status)
        {
            if (uObj == null)
                return false;

            if (status.Equals(UObjStatus.door))
                return uObj.GetType().Name.Equals("UObjActiveWindowAi")
                    || uObj.GetType().Name.Equals("UObjSwimmingPoolEnterAi")
                    || uObj.GetType().Name.Equals("UObjSwimmingPoolPipeEnterAi");

            if (status.Equals(UObjStatus.newspaper))
                return uObj.GetType().Name.Equals("UObjNewsPaperAi");

            return false;
        }
    }
}
