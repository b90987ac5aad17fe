/*
 * Static helpers for placed workshop items. UpdateScrollItemToType finds the usable object, NPC
 * spawner and target tied to an item's Clip, stores them in its data and classifies it.
 * SetStartOffset and UpdateDragPos are called by the input controller when a drag starts and on
 * each frame of it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.Core;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    public class WorkshopSceneItemController
    {

        /// <summary>
        /// Priority is usable object, then NPC spawner, then target; AnimatedObject counts as a
        /// decoration. If nothing matches, the item's type is left unchanged.
        /// </summary>
        public static void UpdateScrollItemToType(WorkshopEditItem item)
        {
            item.GetData().UobjRef = UObjectsController.GetList().FirstOrDefault(e => e.Clip == item.Clip);
            item.GetData().NpcSpawnerRef = item.Clip.GetComponent<SpawnerNpc>();
            item.GetData().TargetMonoRef = TargetController.GetAllTargets().FirstOrDefault(e => e.gameObject.GetInstanceID() == item.Clip.GetInstanceID());
            
            

            if (item.GetData().UobjRef != null)
            {
                if(item.GetData().UobjRef.aiType == UObjectBase.ObjectAiTypeE.AnimatedObject)
                {
                    item.SetItemType(ScrollItemBase.ItemTypeE.DecorationsItem);
                }
                else
                {
                    item.SetItemType(ScrollItemBase.ItemTypeE.UsableObjectItem);
                }
            }
            else if(item.GetData().NpcSpawnerRef != null)
            {
                item.SetItemType(ScrollItemBase.ItemTypeE.NpcSpawnerItem);
            }

            else if (item.GetData().TargetMonoRef != null)
            {
                item.SetItemType(ScrollItemBase.ItemTypeE.NodeItem);
            }
                

            
        }

        /// <summary>
        /// Compares by instance ID and returns null when no item's Clip is obj.
        /// </summary>
        public static WorkshopEditItem GetItemByObject(GameObject obj)
        {
            return WorkshopController.GetItemsList().FirstOrDefault(e => e.Clip.GetInstanceID() == obj.GetInstanceID());
        }

        public static void SetStartOffset( List<WorkshopEditItem> itemList, Vector2 offsetPoint)
        {
            itemList.ForEach(e => { e.SetOffsetPos(offsetPoint); });
        }

        public static void UpdateDragPos(Vector2 vec)
        {
            WorkshopController.GetItemsList().Where(e => e.GetData().IsDragged).ToList().ForEach(e =>
            {
                e.UpdateDragPosition(vec);
            });
        }
    }
}
