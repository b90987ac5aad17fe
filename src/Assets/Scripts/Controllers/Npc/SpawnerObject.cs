/*
 * Spawns world objects from prefab paths at random points around its position: one object per path
 * in each cycle, up to SpawnLimit in total. Each object gets this spawner's AI type, item
 * settings, Z handling, layout, flip and depth, plus converted spawner data. The random generator
 * is not reseeded here, so the offsets depend on its current state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Objects;
using Assets.Scripts.Controllers.UObjects;
using Assets.Scripts.Item;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop.LevelManagement;

using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerObject : MonoBehaviour
    {
        public string Name = "SampleObject";
        public int SpawnCycles = 1;
        public string[] Pathes = new string[1];
        public Vector2 SpawnArea = Vector2.one * 10;
        public int ObjAngle = 0;
        public float StaticZCoord = 0;
        public bool DynamicZ;
        public bool IsFlipped;
        /// <summary>
        /// Zero or below means no limit. curSpawnCount counts across calls and is never reset.
        /// </summary>
        public int SpawnLimit = 0;
        public bool RespawnOnAwake = true;
        public int Depth = 0;
        public UObjectBase.ObjectAiTypeE AiType;
        public ItemTemplate.ItemTidE RequiredItem;
        public ItemTemplate.ItemTidE SpawnedItem;
        private int _spawnTypeCount;
        private int curSpawnCount;

        /// <summary>
        /// The tag goes through to CreateUObj. Every result is added, so entries can be null when
        /// creation fails.
        /// </summary>
        public List<UObjectBase> ActivateSpawnCycle(string tag = "")
        {
            List<UObjectBase> returnUobjList = new List<UObjectBase>();
            if (Pathes != null && Pathes.Length > 0)
            {
                for (int i = 0; i < SpawnCycles; i++)
                {
                    _spawnTypeCount = 0;
                    for (int j = 0; j < Pathes.Length; j++)
                    {
                        // Same cap rule as the NPC spawner: with SpawnLimit 4, 2 cycles and 3
                        // paths, four objects are attempted.
                        if (SpawnLimit > 0 && curSpawnCount >= SpawnLimit) break;
                        returnUobjList.Add(CreateGameObject(tag));
                        _spawnTypeCount++;
                        curSpawnCount++;
                    }
                }
            }
            return returnUobjList;
        }

        private UObjectBase CreateGameObject(string tag = "")
        {
            var path = Pathes[_spawnTypeCount];
           // Null when this object has no ObjectLayout.
           var layout  = gameObject.GetComponent<ObjectLayout>();
            var controller = UObjectsController.CreateUObj(
                  new Vector2(transform.position.x + Random.Range(-SpawnArea.x, SpawnArea.x),
                      transform.position.y + Random.Range(-SpawnArea.y, SpawnArea.y)),
                  path, AiType, RequiredItem, SpawnedItem, DynamicZ, StaticZCoord, layout, tag);

            if(controller != null)
            {
                if (IsFlipped) controller.FlipX();
                // The object keeps a converted copy of the settings of the spawner that made it.
                controller.SetSpawnerData(SpawnerConverterController.ConvertSpawnerObject(this));
                controller.SetZDepthMod(Depth);
            }

            return controller;
        }
        public void Destruct()
        {
            // Destroys the whole spawner GameObject and its children. Unity completes this at the
            // end of the frame.
            Destroy(gameObject);
        }
    }
}
