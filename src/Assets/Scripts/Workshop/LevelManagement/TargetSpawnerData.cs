namespace Assets.Scripts.Workshop.LevelManagement
{
    using System.Xml.Serialization;
    using BehaviorDesigner.Runtime;
    using UnityEngine;

    public class TargetSpawnerData
    {
        public string Name = "Node";
        public Vector3 Position = Vector3.zero;
        public string Path = "SimpleTarget";
        public bool CanBecomeBusy = true;
        public bool IsBusy;
        public bool Locked;
        public bool RespawnOnAwake = true;
        public string CustomBehaviour = string.Empty;
        public bool Occupied;
        [XmlIgnore]
        public Transform TeleportDestination;
        [XmlIgnore]
        public ExternalBehaviorTree BehTree;
    }
}
