using System;
using System.IO;
using System.Xml.Serialization;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;
using EngineWorkshop = Assets.Scripts.Controllers.Engine.WorkshopController;

namespace Assets.Scripts.Workshop.LevelManagement
{
    /// <summary>
    /// Saves the editor's level (background and placed items) as an XML file in
    /// Application.persistentDataPath, named after the level, and reads it back.
    /// </summary>
    public class WorkshopFileController
    {
        private const string FileExtension = ".xml";

        private static string GetFilePath(string name)
        {
            return Path.Combine(Application.persistentDataPath, name + FileExtension);
        }

        public static void SavelXmlLevel(string name)
        {
            var data = new WorkshopLevelData();
            data.BackGroundName = WorkshopController.GetCurrentBackTid().ToString();

            foreach (WorkshopEditItem item in WorkshopController.GetItemsList())
            {
                if (item.Clip == null)
                    continue;
                WorkshopEditItemData itemData = item.GetData();
                if (itemData.UobjRef != null)
                {
                    UObjectSpawnerData uobjData = SpawnerConverterController.ConvertUObjectToData(itemData.UobjRef);
                    if (uobjData != null)
                        data.UobjSpawnerList.Add(uobjData);
                }
                else if (itemData.NpcSpawnerRef != null)
                {
                    data.NpcSpawnerList.Add(SpawnerConverterController.ConvertSpawnerNpc(itemData.NpcSpawnerRef));
                }
                else if (itemData.TargetMonoRef != null)
                {
                    data.TargetsList.Add(SpawnerConverterController.ConvertTargetToData(itemData.TargetMonoRef));
                }
            }

            string path = GetFilePath(name);
            try
            {
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(WorkshopLevelData)).Serialize(stream, data);
                }
                Debug.Log("Workshop level saved: " + path + " (" + data.TargetsList.Count + " targets, " +
                          data.UobjSpawnerList.Count + " objects, " + data.NpcSpawnerList.Count + " npc spawners)");
            }
            catch (Exception e)
            {
                Debug.LogError("Workshop level not saved: " + path + ": " + e.Message);
            }
        }

        /// <summary>
        /// Publishes the saved level to the Steam Workshop: creates an item, then (once Steam has
        /// answered with its id) puts the level as the file "level" in the item's content folder
        /// and a screenshot as its preview, where WorkshopCreateItem.UpdateItem takes them, submits
        /// the update and queries the Workshop again.
        /// </summary>
        public static void PublishXmlLevel(string name)
        {
            SavelXmlLevel(name);
            string level = GetFilePath(name);
            if (!File.Exists(level))
                return;
            ulong before = EngineWorkshop.GetCreatedItemId().m_PublishedFileId;
            TaskExecutor tasks = ApploaderWorkshop.taskManager;
            tasks.AddInstantTask(new TaskAction(EngineWorkshop.CreateItem), false);
            tasks.AddTask(new TaskFunction(() => EngineWorkshop.GetCreatedItemId().m_PublishedFileId != before), false);
            tasks.AddInstantTask(new TaskAction(() =>
            {
                string folder = Application.persistentDataPath + "/workshop/" + EngineWorkshop.GetCreatedItemId();
                Directory.CreateDirectory(folder + "/level");
                File.Copy(level, folder + "/level/level", true);
                Application.CaptureScreenshot(folder + "/preview.jpg");
                EngineWorkshop.UpdateItem();
            }), false);
            tasks.Pause(1);
            tasks.AddInstantTask(new TaskAction(EngineWorkshop.LoadWorkshopUGC), false);
        }

        /// <summary>
        /// Null when the file is missing or unreadable.
        /// </summary>
        public static WorkshopLevelData LoadXmlLevel(string name)
        {
            string path = GetFilePath(name);
            if (!File.Exists(path))
            {
                Debug.Log("Workshop level not found: " + path);
                return null;
            }
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    return (WorkshopLevelData)new XmlSerializer(typeof(WorkshopLevelData)).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Workshop level not loaded: " + path + ": " + e.Message);
                return null;
            }
        }
    }
}
