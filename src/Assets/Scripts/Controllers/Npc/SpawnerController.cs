/*
 * Keeps one shared registry of the spawner components under the level's "Spawners" object and
 * drives them as a group. Init has to run first: it finds AssetRoot, then Level, then Spawners,
 * and rebuilds the NPC, object, vehicle and joint lists from that container's children. Spawners
 * made at run time are loaded from resource prefabs, filled from saved data and sorted into a list
 * by AddToSpawnerList. The launch methods then walk these lists and fire spawners by flag or by
 * name. Destruct tears down the object, joint and target spawners.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Workshop.LevelManagement;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerController
    {
        /// <summary>
        /// Single instance created with the type. The static and instance methods alike read and
        /// write its lists through _instance, never through this.
        /// </summary>
        private static readonly SpawnerController _instance = new SpawnerController();

        public static SpawnerController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Set only in Init. Both Refresh methods scan its descendants, so calling them before Init
        /// dereferences a null container.
        /// </summary>
        private GameObject _spawnerContainer;
        List<SpawnerNpc> _npcSpawnersNpcList = new List<SpawnerNpc>();
        List<SpawnerObject> _npcSpawnersObjectsList = new List<SpawnerObject>();
        /// <summary>
        /// Filled only through AddToSpawnerList, because neither Refresh method scans for targets.
        /// </summary>
        List<SpawnerTarget> _npcSpawnersTargetsList = new List<SpawnerTarget>();
        List<SpawnerJoint> _npcSpawnJointList = new List<SpawnerJoint>();
        /// <summary>
        /// Filled only by RefreshSpawnList, because AddToSpawnerList has no branch for vehicle
        /// spawners.
        /// </summary>
        List<SpawnerNpcVehicle> _npcVehicleSpawnerList = new List<SpawnerNpcVehicle>();

        public static void Init()
        {
            var assetRootGo = GameObject.Find("AssetRoot");
            var levelGo = GOManager.GetChildByName(assetRootGo, "Level");
            _instance._spawnerContainer = GOManager.GetChildByName(levelGo, "Spawners");
            // These calls replace the lists with what is found under the container, so earlier
            // entries that sit outside it are dropped.
            RefreshSpawnList();
            RefreshSpawnJointList();
        }

        /// <summary>
        /// The spawner is parented under the UObjects container and registered, but it is not
        /// activated here.
        /// </summary>
        public static void CreateUObjectSpawner(UObjectSpawnerData data)
        {
            var newSpawner = GOManager.LoadFromResources("Spawners/UobjSpawner").GetComponent<SpawnerObject>();
            GOManager.SetParent(GameController.Instance.UObjectsContainer, newSpawner.gameObject);
            SpawnerConverterController.CopyUobjectSpawnerData(data, newSpawner);
            AddToSpawnerList(newSpawner);
        }

        /// <summary>
        /// Same steps as the object spawner. The new spawner is returned so the caller can label or
        /// colour it further.
        /// </summary>
        public static SpawnerNpc CreateNpcSpawner(NpcSpawnerData data)
        {
            var newSpawner = GOManager.LoadFromResources("Spawners/BaseNpcSpawner").GetComponent<SpawnerNpc>();
            GOManager.SetParent(GameController.Instance.NpcContainer, newSpawner.gameObject);
            SpawnerConverterController.CopyNpcSpawnerData(data, newSpawner);
            AddToSpawnerList(newSpawner);
            return newSpawner;
        }

        /// <summary>
        /// Sorts by runtime type into one list. Null and any other type are ignored. There is no
        /// duplicate check, so an entry added twice fires twice in the launch loops.
        /// </summary>
        public static void AddToSpawnerList(object spawner)
        {
            if (spawner == null) return;
            if (spawner is SpawnerNpc) _instance._npcSpawnersNpcList.Add((SpawnerNpc)spawner);
            else if (spawner is SpawnerObject) _instance._npcSpawnersObjectsList.Add((SpawnerObject)spawner);
            else if (spawner is SpawnerTarget) _instance._npcSpawnersTargetsList.Add((SpawnerTarget)spawner);
            else if (spawner is SpawnerJoint) _instance._npcSpawnJointList.Add((SpawnerJoint)spawner);
        }

        /// <summary>
        /// List.Remove drops only the first matching entry. Null and unknown types are ignored.
        /// </summary>
        public static void RemoveFromSpawnerList(object spawner)
        {
            if (spawner == null) return;
            if (spawner is SpawnerNpc) _instance._npcSpawnersNpcList.Remove((SpawnerNpc)spawner);
            else if (spawner is SpawnerObject) _instance._npcSpawnersObjectsList.Remove((SpawnerObject)spawner);
            else if (spawner is SpawnerTarget) _instance._npcSpawnersTargetsList.Remove((SpawnerTarget)spawner);
            else if (spawner is SpawnerJoint) _instance._npcSpawnJointList.Remove((SpawnerJoint)spawner);
        }

        public static void LaunchAllJoints()
        {
            foreach (SpawnerJoint spawnerJoint in _instance._npcSpawnJointList)
            {
                // A joint with a SpawnOnAwake joint above it is skipped, so a nested joint is left
                // to its ancestor's cascade instead of being fired twice.
                if (spawnerJoint.SpawnOnAwake && !IsSpawnedByParentJoint(spawnerJoint))
                    spawnerJoint.ActivateSpawn();
            }
        }

        /// <summary>
        /// Matches the GameObject name, not the Name field, across the NPC, object and vehicle
        /// lists. Every spawner with that name fires, and no match does nothing. Object spawners
        /// get the default empty tag here.
        /// </summary>
        public void LaunchCustomSpawner(string label)
        {

            foreach (SpawnerNpc spawnerNpc in _instance._npcSpawnersNpcList)
            {
                if (spawnerNpc.name == label)
                    spawnerNpc.ActivateSpawn();
            }

            foreach (var spawn in _instance._npcSpawnersObjectsList)
            {
                if (spawn.name == label)
                    spawn.ActivateSpawnCycle();
            }

            foreach (SpawnerNpcVehicle spawnerVeh in _instance._npcVehicleSpawnerList)
            {
                if (spawnerVeh.name == label)
                    spawnerVeh.CreateNpcVehicle();
            }
            
        }

        public static void RefreshSpawnList()
        {
            // GetComponentsInChildren is called without includeInactive, so inactive spawners are
            // left out until the next refresh.
            _instance._npcSpawnersNpcList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerNpc>().ToList();
            _instance._npcSpawnersObjectsList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerObject>().ToList();
            _instance._npcVehicleSpawnerList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerNpcVehicle>().ToList();
        }

        private static bool IsSpawnedByParentJoint(SpawnerJoint joint)
        {
            var parent = joint.transform.parent;
            // The search starts at the parent, so the joint itself is not counted; inactive
            // ancestors are included. Example: B sits under A and A.SpawnOnAwake is true, so B is
            // treated as spawned by its parent.
            return parent != null && parent.GetComponentsInParent<SpawnerJoint>(true).Any(e => e.SpawnOnAwake);
        }

        public static void RefreshSpawnJointList()
        {
            _instance._npcSpawnJointList = _instance._spawnerContainer.GetComponentsInChildren<SpawnerJoint>().ToList();
            // Each Init caches that joint's direct child spawners. A nested joint is also
            // initialised by its parent, which is harmless because Init clears its lists before
            // filling them.
            _instance._npcSpawnJointList.ForEach(e => e.Init());
        }

        /// <summary>
        /// Runs a spawn cycle on every object spawner, tagged with that spawner's name, and
        /// collects each created object's Clip. It then destroys every object spawner and empties
        /// the list, so a second call returns an empty list.
        /// </summary>
        public List<GameObject> WorkshopGenerateUobjects()
        {
            var returnList = new List<GameObject>();
            if (_instance._npcSpawnersObjectsList != null && _instance._npcSpawnersObjectsList.Count > 0)
            {
                for (int i = 0; i < _instance._npcSpawnersObjectsList.Count; i++)
                {
                    var spawn = _instance._npcSpawnersObjectsList[i];
                    var results = spawn.ActivateSpawnCycle(spawn.name);
                    results.ForEach(e => returnList.Add(e.Clip));
                }

                _instance._npcSpawnersObjectsList.ForEach(e => e.Destruct());
                _instance._npcSpawnersObjectsList.Clear();
            }

            return returnList;
        }


        /// <summary>
        /// Fires in a fixed order: flagged object spawners, flagged NPC spawners, root joints, then
        /// vehicle spawners.
        /// </summary>
        public void LaunchAllAutoSpawn()
        {
            if (_instance._npcSpawnersObjectsList != null && _instance._npcSpawnersObjectsList.Count > 0)
            {
                foreach (var spawn in _instance._npcSpawnersObjectsList)
                {
                    if (spawn.RespawnOnAwake)
                        spawn.ActivateSpawnCycle(spawn.name);
                }
            }
            if (_instance._npcSpawnersNpcList != null && _instance._npcSpawnersNpcList.Count > 0)
            {
                foreach (var spawn in _instance._npcSpawnersNpcList)
                {
                    if (spawn.RespawnOnAwake)
                        spawn.ActivateSpawn();
                }
            }
            if (_instance._npcSpawnJointList != null && _instance._npcSpawnJointList.Count > 0)
            {
                foreach (var spawn in _instance._npcSpawnJointList)
                {
                    if (spawn.SpawnOnAwake && !IsSpawnedByParentJoint(spawn))
                        spawn.ActivateSpawn();
                }
            }
            if (_instance._npcVehicleSpawnerList != null && _instance._npcVehicleSpawnerList.Count > 0)
            {
                foreach (var spawn in _instance._npcVehicleSpawnerList)
                {
                    // Vehicle spawners have no flag to check, so each one in the list creates its
                    // vehicle.
                    spawn.CreateNpcVehicle();
                }
            }
        }

        public static void Destruct()
        {
            // Object spawners destroy their GameObjects, joints only drop their cached children,
            // and the target Destruct has an empty body. The NPC and vehicle lists are untouched,
            // and none of these lists is cleared here.
            _instance._npcSpawnersObjectsList.ForEach(e => e.Destruct());
            _instance._npcSpawnJointList.ForEach(e => e.Destruct());
            _instance._npcSpawnersTargetsList.ForEach(e => e.Destruct());
        }
    }
}
