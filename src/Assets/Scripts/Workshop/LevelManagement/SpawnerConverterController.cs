using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// Copies spawners and placed objects to their plain data (which the editor saves) and back.
    /// Behaviour trees travel as asset names; NPC AI types as NpcAiTypeE names.
    /// </summary>
    public class SpawnerConverterController
    {
        private const string BehavioursPath = "Behaviours/";

        /// <summary>
        /// Every tree seen on a spawner, by name, so that a name turns back into the same asset.
        /// </summary>
        private static readonly Dictionary<string, ExternalBehavior> _behaviours = new Dictionary<string, ExternalBehavior>();

        public static NpcSpawnerData ConvertSpawnerNpc(SpawnerNpc src)
        {
            var data = new NpcSpawnerData();
            data.Label = src.Name;
            data.Position = src.transform.position;
            data.SpawnCycles = src.SpawnCycles;
            data.SpawnArea = src.SpawnArea;
            data.Pathes = CopyPathes(src.Pathes);
            data.ObjFixedAngle = src.ObjFixedAngle;
            data.ObjFixedAngleVal = src.ObjFixedAngleVal;
            data.NpcAiType = src.NpcAiType.ToString();
            data.StartBehaviour = GetBehaviourName(src.StartBehaviour);
            data.DefaultBehaviour = GetBehaviourName(src.DefaultBehaviour);
            data.RespawnOnAwake = src.RespawnOnAwake;
            data.MaxNpcCount = src.MaxNpcCount;
            return data;
        }

        public static void CopyNpcSpawnerData(NpcSpawnerData data, SpawnerNpc dst)
        {
            dst.transform.position = data.Position;
            if (!string.IsNullOrEmpty(data.Label))
                dst.SetLabel(data.Label);
            dst.SpawnCycles = data.SpawnCycles;
            dst.SpawnArea = data.SpawnArea;
            dst.Pathes = CopyPathes(data.Pathes);
            dst.ObjFixedAngle = data.ObjFixedAngle;
            dst.ObjFixedAngleVal = data.ObjFixedAngleVal;
            dst.NpcAiType = ParseNpcAiType(data.NpcAiType);
            dst.StartBehaviour = ParseBehaviour(data.StartBehaviour);
            dst.DefaultBehaviour = ParseBehaviour(data.DefaultBehaviour);
            dst.RespawnOnAwake = data.RespawnOnAwake;
            dst.MaxNpcCount = data.MaxNpcCount;
        }

        public static UObjectSpawnerData ConvertSpawnerObject(SpawnerObject src)
        {
            var data = new UObjectSpawnerData();
            data.Name = src.Name;
            data.Position = src.transform.position;
            data.SpawnCycles = src.SpawnCycles;
            data.Pathes = CopyPathes(src.Pathes);
            data.SpawnArea = src.SpawnArea;
            data.ObjAngle = src.ObjAngle;
            data.StaticZCoord = src.StaticZCoord;
            data.DynamicZ = src.DynamicZ;
            data.IsFlipped = src.IsFlipped;
            data.SpawnLimit = src.SpawnLimit;
            data.RespawnOnAwake = src.RespawnOnAwake;
            data.Depth = src.Depth;
            data.AiType = src.AiType;
            data.RequiredItem = src.RequiredItem;
            data.SpawnedItem = src.SpawnedItem;
            return data;
        }

        /// <summary>
        /// The data of one placed object: its spawner's data where it stands now, for its own
        /// prefab only, so that the spawner made from it places this object again and no other.
        /// </summary>
        public static UObjectSpawnerData ConvertUObjectToData(UObjectBase src)
        {
            UObjectSpawnerData spawnerData = src.GetSpawnerData();
            if (spawnerData == null || src.Clip == null)
                return null;
            src.UpdateSpawnerInfo();

            var data = new UObjectSpawnerData();
            data.Name = spawnerData.Name;
            data.Position = spawnerData.Position;
            data.SpawnCycles = 1;
            data.Pathes = new[] { src.Clip.name };
            data.SpawnArea = Vector2.zero;
            data.ObjAngle = spawnerData.ObjAngle;
            data.StaticZCoord = spawnerData.StaticZCoord;
            data.DynamicZ = spawnerData.DynamicZ;
            data.IsFlipped = spawnerData.IsFlipped;
            data.SpawnLimit = 0;
            data.RespawnOnAwake = spawnerData.RespawnOnAwake;
            data.Depth = spawnerData.Depth;
            data.AiType = spawnerData.AiType;
            data.RequiredItem = spawnerData.RequiredItem;
            data.SpawnedItem = spawnerData.SpawnedItem;
            return data;
        }

        public static void CopyUobjectSpawnerData(UObjectSpawnerData data, SpawnerObject dst)
        {
            dst.transform.position = data.Position;
            dst.name = data.Name;
            dst.Name = data.Name;
            dst.SpawnCycles = data.SpawnCycles;
            dst.Pathes = CopyPathes(data.Pathes);
            dst.SpawnArea = data.SpawnArea;
            dst.ObjAngle = data.ObjAngle;
            dst.StaticZCoord = data.StaticZCoord;
            dst.DynamicZ = data.DynamicZ;
            dst.IsFlipped = data.IsFlipped;
            dst.SpawnLimit = data.SpawnLimit;
            dst.RespawnOnAwake = data.RespawnOnAwake;
            dst.Depth = data.Depth;
            dst.AiType = data.AiType;
            dst.RequiredItem = data.RequiredItem;
            dst.SpawnedItem = data.SpawnedItem;
        }

        public static TargetSpawnerData ConvertTargetToData(SpawnerTarget src)
        {
            var data = new TargetSpawnerData();
            data.Name = src.Name;
            data.Position = src.transform.position;
            data.Path = src.Path;
            data.CanBecomeBusy = src.CanBecomeBusy;
            data.IsBusy = src.IsBusy;
            data.Locked = src.Locked;
            data.RespawnOnAwake = src.RespawnOnAwake;
            data.CustomBehaviour = src.CustomBehaviour;
            data.Occupied = src.Occupied;
            data.TeleportDestination = src.TeleportDestination;
            data.BehTree = src.BehTree;
            return data;
        }

        /// <summary>
        /// The data of a placed target, for the level file: where it stands and its state.
        /// </summary>
        public static TargetSpawnerData ConvertTargetToData(TargetMono src)
        {
            var data = new TargetSpawnerData();
            data.Name = src.gameObject.name;
            data.Position = src.transform.position;
            data.IsBusy = src.IsBusy;
            data.Locked = src.Locked;
            data.Occupied = src.Occupied;
            return data;
        }

        public static void CopyTargetSpawnerData(TargetSpawnerData data, TargetMono dst)
        {
            dst.transform.position = data.Position;
            dst.gameObject.name = data.Name;
            dst.IsBusy = data.IsBusy;
            dst.Locked = data.Locked;
            dst.Occupied = data.Occupied;
            if (data.TeleportDestination != null)
                dst.TeleportDestination = data.TeleportDestination;
            if (data.BehTree != null)
                dst.BehTree = data.BehTree;
        }

        private static string[] CopyPathes(string[] pathes)
        {
            return pathes == null ? new string[0] : (string[])pathes.Clone();
        }

        private static NpcAiController.NpcAiTypeE ParseNpcAiType(string name)
        {
            if (string.IsNullOrEmpty(name) || !Enum.IsDefined(typeof(NpcAiController.NpcAiTypeE), name))
                return NpcAiController.NpcAiTypeE.Normal;
            return (NpcAiController.NpcAiTypeE)Enum.Parse(typeof(NpcAiController.NpcAiTypeE), name);
        }

        private static string GetBehaviourName(ExternalBehavior behaviour)
        {
            if (behaviour == null)
                return string.Empty;
            _behaviours[behaviour.name] = behaviour;
            return behaviour.name;
        }

        private static ExternalBehavior ParseBehaviour(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            ExternalBehavior behaviour;
            if (_behaviours.TryGetValue(name, out behaviour) && behaviour != null)
                return behaviour;
            behaviour = Resources.Load<ExternalBehavior>(BehavioursPath + name);
            if (behaviour != null)
                _behaviours[name] = behaviour;
            else
                Debug.LogError("No behaviour tree " + BehavioursPath + name);
            return behaviour;
        }
    }
}
