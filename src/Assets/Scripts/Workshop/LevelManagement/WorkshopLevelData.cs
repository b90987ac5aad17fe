namespace Assets.Scripts.Workshop.LevelManagement
{
    using System.Collections.Generic;

    /// <summary>
    /// A level made in the editor: its background (a LevelManager.Levels name) and its spawners.
    /// </summary>
    public class WorkshopLevelData
    {
        public string BackGroundName = string.Empty;
        public List<TargetSpawnerData> TargetsList = new List<TargetSpawnerData>();
        public List<UObjectSpawnerData> UobjSpawnerList = new List<UObjectSpawnerData>();
        public List<NpcSpawnerData> NpcSpawnerList = new List<NpcSpawnerData>();
    }
}
