/*
 * Spawns NPCs from a list of prefab paths at random points around its own position. Start
 * registers each path in NpcController's cache once. ActivateSpawn runs Start if needed, reseeds
 * Random from the game seed, and calls CreateNpc once per path for each cycle. CreateNpc takes the
 * cached prefab, places it inside SpawnArea and applies the AI type, behaviours and angle. A
 * workshop layer handles the label, colour and visibility in the level editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.LevelManagement;
using BehaviorDesigner.Runtime;

using UnityEngine;
using NpcBase = Assets.Scripts.Npc.NpcBase;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerNpc : MonoBehaviour
    {
        public string Name = "Spawner";
        public int SpawnCycles = 1;
        /// <summary>
        /// Read in order by CreateNpc through _spawnTypeCount.
        /// </summary>
        public string[] Pathes = new string[1];
        /// <summary>
        /// Half extents of the box. Offsets are drawn from -x to x and from -y to y, so the default
        /// covers 20 by 20.
        /// </summary>
        public Vector2 SpawnArea = Vector2.one * 10;
        public int ObjFixedAngleVal = 0;
        public bool ObjFixedAngle = true;
        /// <summary>
        /// Zero or below means no cap. The cap counts across all ActivateSpawn calls, since
        /// spawnedNpcCount is never reset.
        /// </summary>
        public int MaxNpcCount;
        public NpcAiController.NpcAiTypeE NpcAiType = NpcAiController.NpcAiTypeE.Normal;
        public bool RespawnOnAwake = true;
        public ExternalBehavior StartBehaviour, DefaultBehaviour;
        /// <summary>
        /// Index of the current path in the inner loop. CreateNpc reads it.
        /// </summary>
        private int _spawnTypeCount;
        /// <summary>
        /// Counts attempts, not successes: it rises even when CreateNpc returns null.
        /// </summary>
        private int spawnedNpcCount;
        private bool _isInited;

        private WorkshopNpcLayer _wsLayer = new WorkshopNpcLayer();

        public WorkshopNpcLayer WsLayer
        {
            get
            {
                // The layer is built on its first access.
                if (!_wsLayer.IsInit()) _wsLayer.Init(gameObject);
                return _wsLayer;
            }
        }

         void Start()
        {
            // This guard makes the cache registration run once, whether Unity calls Start first or
            // ActivateSpawn does.
            if (_isInited) return;

            for (int i = 0; i < Pathes.Count(); i++)
            {
                NpcController.AddToNpcCacheDict(Pathes[i]);
            } 
            _isInited = true;
        }

         public List<NpcBase> ActivateSpawn()
         {
             if (!_isInited) Start();
             List<NpcBase> returnNpcList = new List<NpcBase>();
             Random.seed = GameController.Instance.GetCurrentGameSeed();
             if (Pathes != null && Pathes.Length > 0)
             {
                 // Example: 2 cycles, 3 paths and MaxNpcCount 4. The first cycle makes attempts 1
                 // to 3, the second makes attempt 4 and then breaks, and every later pass breaks
                 // at once.
                 for (int i = 0; i < SpawnCycles; i++)
                 {
                     _spawnTypeCount = 0;
                     for (int j = 0; j < Pathes.Length; j++)
                     {
                         // The break leaves only the inner loop, so the remaining cycles still
                         // start but spawn nothing.
                         if (MaxNpcCount > 0 && spawnedNpcCount >= MaxNpcCount) break;
                         var result = CreateNpc();
                         if (result != null) returnNpcList.Add(result);
                         _spawnTypeCount++;
                         spawnedNpcCount++;
                     }
                 }
             }
             return returnNpcList;
         }

        private NpcBase CreateNpc()
        {
            GameObject cachedGo = null;
            // TryGetValue leaves cachedGo null when the path is not cached. No NPC is made, and
            // ActivateSpawn skips the null result.
            NpcController.GetNpcCacheDict().TryGetValue(Pathes[_spawnTypeCount], out cachedGo);
            if (cachedGo == null) return null;

            var npc = NpcController.CreateNpc(
                new Vector3(transform.position.x + Random.Range(-SpawnArea.x, SpawnArea.x),
                transform.position.y + Random.Range(-SpawnArea.y, SpawnArea.y),
                transform.position.z),
                cachedGo,
                NpcAiType, StartBehaviour, DefaultBehaviour);
            if (npc == null)
                return null;
            npc.SpawnedSource = gameObject;
            npc.SetNpcFixedAngle(ObjFixedAngleVal, ObjFixedAngle);
            // Adds the path index to the clip name, so for the second path a clip named X becomes
            // X1.
            npc.GetNpcCompsData().Clip.name += _spawnTypeCount;
            
            // The score screen's NPC count is refreshed after each NPC that is created.
            GameController.Instance.MainScreenScore.UpdateNpcCount();
            return npc;
        }

        public void ShowWsLayer(bool state)
        {
            WsLayer.SetActive(state);
        }

        public void SetLabel(string label)
        {
            // Renaming the GameObject is what LaunchCustomSpawner matches against. The workshop
            // label changes only in workshop mode.
            name = label;
            Name = label;
            if (GameController.Instance.IsWorkshop) WsLayer.SetLabel(label);
        }

        public void SetColor(Color color)
        {
            WsLayer.SetColor(color);
        }

        public GameObject GetRendererObject()
        {
            return WsLayer.GetRendererObject();
        }
    }
}
