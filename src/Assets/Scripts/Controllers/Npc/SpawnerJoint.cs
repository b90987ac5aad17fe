/*
 * Groups spawners so that one activation reaches the spawners on its direct children: either every
 * NPC, object and joint spawner, or one random spawner of each kind. Init caches the child
 * spawners that are active and enabled and recurses into child joints. ActivateSpawn runs Init
 * lazily, reseeds Unity's Random from the game seed, then dispatches. ExecuteInEditMode lets the
 * gizmo lines draw in the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.Game;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.Npc
{
    [ExecuteInEditMode]
    public class SpawnerJoint : MonoBehaviour
    {
        /// <summary>
        /// With OneRandom an index is drawn separately for each kind, so up to three children fire
        /// in one call.
        /// </summary>
        public enum SpwanTypeE { EveryChild, OneRandom }
        private List<SpawnerNpc> _npcSpawnersList = new List<SpawnerNpc>();
        private List<SpawnerObject> _objectSpawnersList = new List<SpawnerObject>();
        private List<SpawnerJoint> _jointSpawnersList = new List<SpawnerJoint>();
        public SpwanTypeE SpawnType;
        public bool SpawnOnAwake;
        public bool DrawGizmos = true;
        /// <summary>
        /// Set at the end of Init. ActivateSpawn checks it to initialise lazily.
        /// </summary>
        private bool _isInited;

        public void Init()
        {
            _jointSpawnersList.Clear();
            _objectSpawnersList.Clear();
            _npcSpawnersList.Clear();

            // Looping over transform visits direct children only. A child carrying several spawner
            // components goes into several lists.
            foreach (Transform child in transform)
            {
                var jointSpawner = child.GetComponent<SpawnerJoint>();
                var objectSpawner = child.GetComponent<SpawnerObject>();
                var npcSpawner = child.GetComponent<SpawnerNpc>();
                // A child that is disabled when Init runs stays out of the lists until Init runs
                // again.
                if (jointSpawner != null && jointSpawner.isActiveAndEnabled) _jointSpawnersList.Add(jointSpawner);
                if (objectSpawner != null && objectSpawner.isActiveAndEnabled) _objectSpawnersList.Add(objectSpawner);
                if (npcSpawner != null && npcSpawner.isActiveAndEnabled) _npcSpawnersList.Add(npcSpawner);
            }

            // Recursing here makes the whole joint subtree ready before this joint counts as
            // initialised.
            _jointSpawnersList.ForEach(e => e.Init());
            _isInited = true;
        }


        void OnDrawGizmos()
        {
            if (!DrawGizmos) return;
            Gizmos.color = new Color(1, 0, 1);
            foreach (Transform child in transform)
            {
                // Each line runs from the child at z 0 to this joint at z 1.
                Gizmos.DrawLine(new Vector3(child.position.x, child.position.y, 0), new Vector3(transform.position.x, transform.position.y, 1));
            }
        }

        public void ActivateSpawn()
        {
            if (!_isInited) Init();
            // The random picks follow from the game seed. Child NPC spawners reseed again when
            // they activate.
            Random.seed = GameController.Instance.GetCurrentGameSeed();
            if (SpawnType == SpwanTypeE.EveryChild)
            {
                _npcSpawnersList.ForEach(e => e.ActivateSpawn());
                _objectSpawnersList.ForEach(e => e.ActivateSpawnCycle());
                _jointSpawnersList.ForEach(e => e.ActivateSpawn());
            }
            else
            {
                if (_npcSpawnersList.Count > 0)
                {
                    // The integer Random.Range excludes its maximum, so a Count of 3 yields 0, 1
                    // or 2.
                    var val = Random.Range(0, _npcSpawnersList.Count);
                    _npcSpawnersList[val].ActivateSpawn();
                }

                if (_objectSpawnersList.Count > 0)
                {
                    var val = Random.Range(0, _objectSpawnersList.Count);
                    _objectSpawnersList[val].ActivateSpawnCycle();
                }

                if (_jointSpawnersList.Count > 0)
                {
                    var val = Random.Range(0, _jointSpawnersList.Count);
                    _jointSpawnersList[val].ActivateSpawn();
                }
            }
        }

        /// <summary>
        /// Only drops the cached references and leaves the child objects alone. _isInited stays
        /// true, so a later ActivateSpawn spawns nothing until Init runs again.
        /// </summary>
        public void Destruct()

        {
            _npcSpawnersList.Clear();
            _objectSpawnersList.Clear();
            _jointSpawnersList.Clear();
        }
    }
}
