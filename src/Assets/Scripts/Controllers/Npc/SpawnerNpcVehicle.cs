/*
 * Holds the inspector settings for one NPC vehicle. On CreateNpcVehicle it packs them into an
 * NpcVehicleData, with this object as parent, and hands that to NpcVehicleController. There is no
 * check or randomness at this level.
 */
using Assets.Scripts.Controllers.UObjects;
using System;
using System.Collections.Generic;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{

    public class SpawnerNpcVehicle : MonoBehaviour
    {
        public string Path = "PoliceCar";
        public List<NpcVehicleWaypoint> VehicleWaypointList = new List<NpcVehicleWaypoint>();
        public float StaticZCoord;
        public int Angle;
        public bool DynamicZ;
        public NpcVehicleBaseAi.VehicleAiTypeE npcVehicleAiType;
        public List<NpcVehicleBaseAi.VehicleAiSubTypeE> npcVehicleAiSubType = new List<NpcVehicleBaseAi.VehicleAiSubTypeE>();
        public void CreateNpcVehicle()
        {
            var data = new NpcVehicleData();
            data.VehicleWaypointList = VehicleWaypointList;
            data.DynamicZ = DynamicZ;
            data.Angle = Angle;
            data.StaticZCoord = StaticZCoord;
            data.NpcVehicleAiType = npcVehicleAiType;
            data.NpcVehicleAiSubTypeList = npcVehicleAiSubType;
            data.ObjPath = Path;
            // Passing this GameObject as parent links the vehicle to its spawner.
            data.Parent = gameObject;
            NpcVehicleController.Instance.CreateNpcVehicle(data);
        }

        /// <summary>
        /// Destructs each waypoint and then empties the list. The spawner object itself stays.
        /// </summary>
        public void Destruct()
        {
            VehicleWaypointList.ForEach(e => e.Destruct());
            VehicleWaypointList.Clear();
        }
    }
}
