using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.SceneObjects
{
    /// <summary>
    /// One route of a vehicle: where it appears, where it stops to let its crew out, where it
    /// leaves, and extra points its AI may use. FlipVehicle mirrors the vehicle for this route.
    /// </summary>
    [Serializable]
    public class NpcVehicleWaypoint
    {
        public GameObject StartPoint;
        public GameObject ArrivalPoint;
        public GameObject LeavePoint;
        public List<GameObject> AdditionalWayPoints = new List<GameObject>();
        public bool FlipVehicle;

        public void Destruct()
        {
            StartPoint = null;
            ArrivalPoint = null;
            LeavePoint = null;
            AdditionalWayPoints.Clear();
        }
    }
}
