/*
 * Classifies a scroll-list entry by which component its ItemContainer carries, storing each lookup
 * on the entry. Spawner components are read from the container itself, while targets and
 * backgrounds are searched among its children, including inactive ones. The first match in the
 * order object spawner, NPC spawner, target, background sets the type; no match leaves it
 * unchanged.
 */
using System.Linq;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Npc;
using Assets.Scripts.Core;
using Assets.Scripts.SceneObjects;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    public class WorkshopScrollItemController
    {
        public WorkshopScrollItemController()
        {
        }

        /// <summary>
        /// Example: a container with both SpawnerObject and SpawnerNpc becomes a decoration or a
        /// usable object, never an NPC spawner. Only the object-spawner branch sets the label, from
        /// its Name.
        /// </summary>
        public static void UpdateScrollItemToType(ScrollItemBase scrollItem)
        {
            scrollItem.SpawnerObjComp = scrollItem.ItemContainer.GetComponent<SpawnerObject>();
            scrollItem.SpawnerNpcComp = scrollItem.ItemContainer.GetComponent<SpawnerNpc>();
            scrollItem.SpawnerTarget = scrollItem.ItemContainer.GetComponentsInChildren<SpawnerTarget>(true).FirstOrDefault();
            scrollItem.BackgroundComp = scrollItem.ItemContainer.GetComponentsInChildren<WorkshopBackgroundMono>(true).FirstOrDefault();


            if (scrollItem.SpawnerObjComp != null)
            {
                scrollItem.SetLabel(scrollItem.SpawnerObjComp.Name);
                
                if(scrollItem.SpawnerObjComp.AiType == UObjectBase.ObjectAiTypeE.AnimatedObject)
                {
                    scrollItem.SetType(ScrollItemBase.ItemTypeE.DecorationsItem);
                }
                else
                {
                    scrollItem.SetType(ScrollItemBase.ItemTypeE.UsableObjectItem);
                }
            }
               
            else if(scrollItem.SpawnerNpcComp != null)
            {
                scrollItem.SetType(ScrollItemBase.ItemTypeE.NpcSpawnerItem);
            }
               
            else if(scrollItem.SpawnerTarget != null)
            {
                scrollItem.SetType(ScrollItemBase.ItemTypeE.NodeItem);
            }

            else if(scrollItem.BackgroundComp != null)
            {
                scrollItem.SetType(ScrollItemBase.ItemTypeE.BackgroundItem);
                Debug.Log(scrollItem.BackgroundComp.LevelTid);
            }

            
            

        }

        
    }
}
