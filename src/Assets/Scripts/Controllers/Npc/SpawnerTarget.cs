/*
 * Describes a target node through inspector fields. When activated, it converts itself to data and
 * asks TargetController to build one target. Destruct has an empty body, so the controller's
 * teardown leaves targets in place.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using BehaviorDesigner.Runtime;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerTarget : MonoBehaviour
    {
        public string Name = "Node";
        public string Path = "SimpleTarget";

        public bool CanBecomeBusy = true;
        public bool IsBusy;
        public bool Locked;
        public bool RespawnOnAwake = true;
        public string CustomBehaviour = string.Empty;
        public bool Occupied = false;
        public Transform TeleportDestination;
        public ExternalBehaviorTree BehTree;

        /// <summary>
        /// Always returns a single-element list holding whatever CreateTarget returned.
        /// </summary>
        public List<TargetMono> ActivateSpawnCycle()
        {
            return new List<TargetMono>()
        {
            CreateTargetObject()
        };
        }

        private TargetMono CreateTargetObject()
        {
            // The conversion uses this component as its source, so the inspector values at call
            // time decide the new target.
            TargetMono target = TargetController.CreateTarget(Workshop.LevelManagement.SpawnerConverterController.ConvertTargetToData(this));
            return target;
        }

        public void Destruct()
        {
        
        }
    }
}
