using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// What a vehicle spawner hands to NpcVehicleController: the prefab, its AI type and subtypes,
    /// its depth and angle, and the routes it may take (one picked at random each trip).
    /// </summary>
    public class NpcVehicleData
    {
        public List<NpcVehicleWaypoint> VehicleWaypointList = new List<NpcVehicleWaypoint>();
        public NpcVehicleWaypoint CurrnetWayPoint;
        public bool DynamicZ;
        public int Angle;
        public float StaticZCoord;
        public NpcVehicleBaseAi.VehicleAiTypeE NpcVehicleAiType;
        public List<NpcVehicleBaseAi.VehicleAiSubTypeE> NpcVehicleAiSubTypeList = new List<NpcVehicleBaseAi.VehicleAiSubTypeE>();
        /// <summary>
        /// The prefab under Resources/Objects.
        /// </summary>
        public string ObjPath = "PoliceCar";
        /// <summary>
        /// The spawner that made the vehicle.
        /// </summary>
        public GameObject Parent;
    }
}
