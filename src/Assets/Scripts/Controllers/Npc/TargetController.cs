/*
 * Keeps one registry of TargetMono path targets that live under the level's Astar
 * "RoomNodesParent" object, and routes NPC assignment, lookup, locking, enabling and removal
 * through static methods that all act on one shared instance. Init must run first: it resolves the
 * container and the AstarPath component, fills the list from the container's children, and
 * registers RescanAstarHandler with the frame manager. Methods that add, remove or toggle nodes in
 * the graph set the static needRescanAstar flag instead of scanning at once. Several changes in a
 * row therefore lead to a single AstarPath.Scan the next time the handler runs. Locking only
 * changes the Locked flag read by the open and unbusy queries, and it does not ask for a rescan.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Core;
using Assets.Scripts.Npc;
using Assets.Scripts.Workshop.LevelManagement;
using UnityEngine;
using GameObjectManager = Assets.Scripts.Core.GameObjectManager;
using FrameManager = Assets.Scripts.Core.FrameManager;

namespace Assets.Scripts.Controllers.Npc {
	public class TargetController {

		/// <summary>
		/// Replaced wholesale by RefreshTargets, so a list obtained earlier from GetAllTargets no
		/// longer reflects the registry after a refresh.
		/// </summary>
		private List<TargetMono> _targetsList = new List<TargetMono>();
		private static readonly TargetController _instance = new TargetController();
		public static TargetController Instance { get { return _instance; } }

		private GameObject _targetsContainer;
		private AstarPath _astarPath;
		private TargetMono _targetSample;

		/// <summary>
		/// Walks AssetRoot, then Level, then Astar by child name; the container must be set before
		/// RefreshTargets reads it.
		/// </summary>
		public static void Init() {
			var objRoot = GameObject.Find("AssetRoot");
			var objLevel = GameObjectManager.GOManager.GetChildByName(objRoot, "Level");
			var objAstar = GameObjectManager.GOManager.GetChildByName(objLevel, "Astar");

			_instance._targetsContainer = GameObjectManager.GOManager.GetChildByName(objAstar, "RoomNodesParent");
			_instance._astarPath = objAstar.GetComponent<AstarPath>();


			RefreshTargets();
			FrameManager.FrameCreator.AddNormal(RescanAstarHandler);
		}
		public static void RescanAstar() { _instance._astarPath.Scan(); }

		/// <summary>
		/// Loads the prefab from the Resources path "Targets/" + data.Path, registers it, copies
		/// the spawner data onto it and parents it under the container. No rescan is requested
		/// here; call NeedRescanAstar if the new node must enter the graph.
		/// </summary>
		public static TargetMono CreateTarget(TargetSpawnerData data) {
			var target = GameObjectManager.GOManager.LoadFromResources("Targets/" + data.Path).GetComponent<TargetMono>();
			_instance._targetsList.Add(target);
			SpawnerConverterController.CopyTargetSpawnerData(data, target);

			GameObjectManager.GOManager.SetParent(_instance._targetsContainer, target.gameObject, false);
			return target;
		}

		/// <summary>
		/// Does nothing for a null target. Otherwise the NPC's previous target is released before
		/// the new one is set, and npc must not be null.
		/// </summary>
		public static void SetTargetNpc(TargetMono target, NpcBase npc) {
			if(target != null) {
				ReleaseTarget(npc, npc.GetCurrentTarget());
				npc.SetPathTarget(target);
				target.SetNpc(npc);
			}
		}

		public static TargetMono GetTargetFromObject(GameObject obj) {
			return obj.GetComponent<TargetMono>();
		}

		/// <summary>
		/// Chooses at random among targets whose GameObject name equals label; the int overload of
		/// Random.Range excludes the upper bound, so with 3 matches the index is 0, 1 or 2. Returns
		/// null when nothing matches.
		/// </summary>
		public static TargetMono GetTargetByLabel(string label) {
			var labelledList = new List<TargetMono>();
			foreach (var target in _instance._targetsList) {
				if(target.name == label) {
					labelledList.Add(target);
				}
			}
			if(labelledList.Count == 0) return null;

			return labelledList[UnityEngine.Random.Range(0, labelledList.Count)];
		}

		/// <summary>
		/// Returns null, not an empty list, when no target has this name, so callers must check for
		/// null before iterating.
		/// </summary>
		public static List<TargetMono> GetTargetListByLabel(string label) {
			var labelledList = new List<TargetMono>();
			foreach(var target in _instance._targetsList) {
				if(target.name == label) {
					labelledList.Add(target);
				}
			}
			if(labelledList.Count == 0) return null;

			return labelledList;
		}

		public static void RemoveTarget(TargetMono target) {
			if(target == null || target.gameObject == null) return;
			RemoveTarget(target.gameObject);
		}

		/// <summary>
		/// Matches by instance ID; if the same object were listed twice, the last match is the one
		/// removed. The rescan flag is raised only when a match was found.
		/// </summary>
		public static void RemoveTarget(GameObject obj) {
			if(obj == null || _instance == null) return;
			
			TargetMono foundTarget = null;
			foreach (var target in _instance._targetsList) {
				if (target.gameObject.GetInstanceID() == obj.GetInstanceID()) {
					foundTarget = target;
				}
			}
			if(foundTarget != null) {
				_instance._targetsList.Remove(foundTarget);
				foundTarget.Destruct();
				needRescanAstar = true;
			}
		}
		/// <summary>
		/// A null npc or target makes this a no-op, which lets SetTargetNpc pass an NPC that has no
		/// current target.
		/// </summary>
		public static void ReleaseTarget(NpcBase npc, TargetMono target) {
			if (target != null && npc != null) {
				target.ReleaseNpc(npc);
			}
		}

		public static void RemoveTarget(string label) {
			// Iterates over a copy so entries can be removed from the live list inside the loop.
			// The rescan flag below is set even when no name matched.
			foreach (var target in _instance._targetsList.ToList()) {
				if (target.name == label) {
					_instance._targetsList.Remove(target);
					target.Destruct();
				}
			}
			needRescanAstar = true;
		}

		/// <summary>
		/// Rebuilds the list from the TargetMono components under the container, which the default
		/// GetComponentsInChildren returns only for active objects. Each Location is then
		/// recomputed from its world position, and the area-based methods below filter on it.
		/// </summary>
		public static void RefreshTargets() {
			_instance._targetsList.Clear();
			_instance._targetsList = _instance._targetsContainer.GetComponentsInChildren<TargetMono>().ToList();
			_instance._targetsList.ForEach(delegate (TargetMono e) {
				e.Location = AreaManager.GetObjectArea(e.gameObject.transform.position);
			});
		}

		public static int GetAllTargetsCount() {
			return _instance._targetsList.Count;
		}


		/// <summary>
		/// Open means neither busy nor locked, the same test GetUnbusyTargetsList applies.
		/// </summary>
		public static int GetOpenTargetsCount() {
			var count = 0;
			foreach(var target in _instance._targetsList) {
				if(!target.IsBusy && !target.Locked) {
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// Hands out the live list, so adding to it or removing from it changes the registry
		/// directly.
		/// </summary>
		public static List<TargetMono> GetAllTargets() {
			return _instance._targetsList;
		}

		/// <summary>
		/// Returns the first teleport node whose destination position lies in the given area; areas
		/// are compared by their string names.
		/// </summary>
		public static TargetMono GetTeleportNodetoArea(AreaManager.Areas teleportDestination) {
			return _instance._targetsList.FirstOrDefault(node => node.TeleportDestination != null && AreaManager.GetObjectArea(node.TeleportDestination.position).ToString() == teleportDestination.ToString());
		}

		/// <summary>
		/// Compares the node's own Location instead, so it returns the first teleport node standing
		/// in the area rather than one leading to it.
		/// </summary>
		public static TargetMono GetTeleportFromThisArea(AreaManager.Areas teleportDestination) {
			return _instance._targetsList.FirstOrDefault(node => node.TeleportDestination != null && node.Location.ToString() == teleportDestination.ToString());
		}

		/// <summary>
		/// No rescan is requested; locked nodes only drop out of the open and unbusy queries.
		/// </summary>
		public static void LockAreaNodes(params AreaManager.Areas[] loc) {
			foreach (var node in _instance._targetsList.Where(node => loc.Contains(node.Location))) {
				node.Locked = true;
			}
		}

		public static void UnlockAreaNodes(params AreaManager.Areas[] loc) {
			foreach (var node in _instance._targetsList.Where(node => loc.Contains(node.Location))) {
				node.Locked = false;
			}
		}

		/// <summary>
		/// Enabling or disabling targets, by list or by area, changes what the pathfinding graph
		/// holds, so each of these methods requests a rescan.
		/// </summary>
		public static void DisableTargets(params TargetMono[] targets) {
			targets.ToList().ForEach(delegate(TargetMono e) {
				e.SetActive(false);
			});
			needRescanAstar = true;
		}

		public static void EnableTargets(params TargetMono[] targets) {
			targets.ToList().ForEach(delegate(TargetMono e) {
				e.SetActive(true);
			});
			needRescanAstar = true;
		}

		public static void DisableAreaNodes(params AreaManager.Areas[] loc) {
			foreach (var node in _instance._targetsList.Where(node => loc.Contains(node.Location))) {
				node.SetActive(false);
			}
			needRescanAstar = true;
		}

		public static void EnableAreaNodes(params AreaManager.Areas[] loc) {
			foreach (var node in _instance._targetsList.Where(node => loc.Contains(node.Location))) {
				node.SetActive(true);
			}
			needRescanAstar = true;
		}

		public static void MaskedAreaNodes(params AreaManager.Areas[] loc) {
			foreach (var node in _instance._targetsList.Where(node => loc.Contains(node.Location))) {
				node.Masked(true);
			}
			needRescanAstar = true;
		}

		/// <summary>
		/// Removes and destructs without requesting a rescan, unlike RemoveTarget.
		/// </summary>
		public static void DestructTarget(TargetMono target) {
			if(target == null) return;
			
			_instance._targetsList.Remove(target);
			target.Destruct();
		}

		/// <summary>
		/// Destructs every target and then empties the list; no rescan is requested.
		/// </summary>
		public static void DestroyAllTarget() {
			_instance._targetsList.ForEach(delegate (TargetMono e) {
				e.Destruct();
			});
			_instance._targetsList.Clear();
		}

		public static List<TargetMono> GetUnbusyTargetsList() {
			var result = new List<TargetMono>();
			foreach (var target in _instance._targetsList) {
				if(!target.IsBusy && !target.Locked) {
					result.Add(target);
				}
			}
			return result;
		}
		/// <summary>
		/// Applies the same filter as the parameterless overload plus an area filter; called with
		/// no areas it returns an empty list.
		/// </summary>
		public static List<TargetMono> GetUnbusyTargetsList(params AreaManager.Areas[] areas) {
			return
				_instance._targetsList.Where(target => !target.IsBusy && !target.Locked).Where(target => areas.Contains(target.Location)).ToList();
		}

		#region RescanAstar
		private static bool needRescanAstar;
		/// <summary>
		/// Clears the flag before scanning, so any number of changes between two handler calls
		/// costs one Scan.
		/// </summary>
		public static void RescanAstarHandler() {
			if(needRescanAstar) {
				needRescanAstar = false;
				RescanAstar();
			}
		}
		public static void NeedRescanAstar() { needRescanAstar = true; }
		#endregion
	}
}
