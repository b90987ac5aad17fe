/*
 * Plain data for one NPC spawner, defaulting to one spawn cycle, a 10×10 spawn area, fixed angle
 * 0, AI type "Normal" and MaxNpcCount 0.
 */
namespace Assets.Scripts.Workshop.LevelManagement
{
    using UnityEngine;

    public class NpcSpawnerData
    {
        public string Label;
        public Vector3 Position = Vector3.zero;
        public int SpawnCycles =1;
        public Vector2 SpawnArea = Vector2.one*10;
        /// <summary>
        /// One slot, holding null until assigned.
        /// </summary>
        public string[] Pathes = new string[1];
        public bool ObjFixedAngle = true;
        public int ObjFixedAngleVal = 0;
        public string NpcAiType = "Normal";
        public string StartBehaviour=string.Empty;
        public string DefaultBehaviour =string.Empty;
        public bool RespawnOnAwake = true;
        public int MaxNpcCount;
    }
}
