/*
 * Static entry points for Steam Workshop tasks, each forwarding to one of two helpers held by a
 * single instance created up front.
 */
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Controllers.Engine
{
    public class WorkshopController
    {
        /// <summary>
        /// Built during static initialization, so the static methods never see a null instance.
        /// </summary>
        private static WorkshopController instance = new WorkshopController();

        public static WorkshopController Instance
        {
            get
            {
                return instance;
            }
        }

        public static void CreateItem()
        {
            // Create and update both call Init first on the same helper object before the main
            // call.
            instance.workshopCreateItem.Init();
            instance.workshopCreateItem.CreateItem();
        }

        public static void UpdateItem()
        {
            instance.workshopCreateItem.Init();
            instance.workshopCreateItem.UpdateItem();
        }

        public static PublishedFileId_t GetCreatedItemId()
        {
            // Reads from the helper shared with CreateItem and UpdateItem, and makes no Init call
            // of its own.
            return instance.workshopCreateItem.GetPublishedFileId();
        }

        public static void LoadWorkshopUGC()
        {
            instance.workshopUgc.Load();
        }

        private WorkshopCreateItem workshopCreateItem = new WorkshopCreateItem();
        private WorkshopUGC workshopUgc = new WorkshopUGC();



    }
}
