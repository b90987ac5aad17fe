namespace Assets.Scripts.Workshop.LevelManagement
{
    using Assets.Scripts.Item;
    using Assets.Scripts.SceneObjects;
    using UnityEngine;

    public class UObjectSpawnerData
    {
        public string Name = "SampleObject";
        public Vector3 Position = Vector3.zero;
        public int SpawnCycles = 1;
        public string[] Pathes = new string[1];
        public Vector2 SpawnArea = Vector2.one * 10;
        public int ObjAngle = 0;
        public float StaticZCoord = 0;
        public bool DynamicZ;
        public bool IsFlipped;
        public int SpawnLimit = 0;
        public bool RespawnOnAwake = true;
        public int Depth = 0;
        public UObjectBase.ObjectAiTypeE AiType;
        public ItemTemplate.ItemTidE RequiredItem;
        public ItemTemplate.ItemTidE SpawnedItem;
    }
}
