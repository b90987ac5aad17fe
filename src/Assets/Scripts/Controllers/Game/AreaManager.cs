/*
 * Maps level positions and NPCs to named areas, and moves NPCs out of or into those areas by
 * starting behaviour trees on them. Init finds the area root, hides its zone children and caches
 * each area's zone objects. The lookups use that cache and rebuild it when it is empty. AreaAction
 * is the entry point: it combines node locking and unlocking in TargetController with LeaveArea or
 * CallInArea. It then clears the clip-name filter and the NPC cap, so SetClipNamePart and
 * SetMaxNpcCount must be called before each action they should affect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using Assets.Scripts.SceneObjects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.Game {
	public class AreaManager : MonoBehaviour {

		#region GameObjectManager init
		private static GOManager _instance = new GOManager();
		public static GOManager Instance {
			get { return _instance; }
		}
		#endregion

		#region Common

		private static GameObject _host;

		#endregion

		#region Enums

		public enum Areas {
			All = 0,
			#region House
			House_Bedroom = 1,
			House_GamerRoom = 2,
			House_RightRoom = 3,
			House_Toilet = 4,
			House_Bath = 5,
			House_Balcony = 6,
			House_Kitchen = 7,
			House_LeftRoom = 8,
			House_Hall = 9,
			House_Outdoor = 10,
			House_Dancefloor = 11,
			#endregion
			#region Roof
			Roof_Pool = 20,
			Roof_LeftStage = 21,
			Roof_RightStage = 22,
			Roof_Banquet = 23,
			Roof_Helicopter = 24,
			Roof_FrontWall = 25,
			Roof_Bar = 26,
			Roof_PoolBorder = 27,
			Roof_Dancefloor = 28,
			#endregion
			#region Rancho
			Rancho_Hall = 30,
			Rancho_RightRoom = 31,
			Rancho_LittleRoom = 32,
			Rancho_Garage = 33,
			Rancho_GarageYard = 34,
			Rancho_Stable = 35,
			Rancho_StableYard = 36,
			Rancho_Yard = 37,
			Rancho_Road = 38,
			Rancho_Bike = 39,
			#endregion
			#region Sawmill
			Sawmill_Camping = 40,
			Sawmill_Beach = 41,
			Sawmill_ScrapYard = 42,
			Sawmill_Sawmill = 43,
			Sawmill_DanceArea = 44,
			Sawmill_Water = 45,
			Sawmill_Scene = 46,
			#endregion
			#region Vegas
			Vegas_Hall = 51,
			Vegas_LeftRoom = 52,
			Vegas_RightRoom = 53,
			Vegas_Kitchen = 54,
			Vegas_Corridor = 55,
			Vegas_Pool = 56,
			Vegas_Scene = 57,
			Vegas_Repository = 58,
			Vegas_Outdoor = 59,
			#endregion
			#region Yacht
			Yacht_DeckHouse = 60,
			Yacht_Deck = 61,
			Yacht_LeftBort = 62,
			Yacht_RightBort = 63,
			Yacht_Stern = 64,
			Yacht_Tailgate = 65,
			#endregion
			#region Miami
			Miami_Scene = 70,
			Miami_Road = 71,
			Miami_RightwardsBeach = 72,
			Miami_LeftwardsBeach = 73,
			Miami_DanceZone = 74,
			#endregion
			#region Halloween
			Halloween_Bath = 80,
			Halloween_Toilet = 81,
			Halloween_Operating = 82,
			Halloween_Library = 83,
			Halloween_Bedroom = 84,
			Halloween_TortureRoom = 85,
			Halloween_Outside = 86,
			Halloween_Hall = 87,
			Halloween_FuneralRoom = 88,
			Halloween_Kitchen = 89,
			#endregion
			#region Metro
			Metro_Stop = 90,
			Metro_DjArea = 91,
			Metro_Banquet = 92,
			Metro_MainCorridor = 93,
			Metro_ExitCorridor = 94,
			Metro_Corridor = 95,
			Metro_Escalator = 96,
			#endregion
			#region Tutorial
			Tutorial_Main = 100,
			#endregion
			#region Bus
			Bus_Bus = 110,
			Bus_Outside = 120,
			#endregion
			#region Campus
			Campus_Hall = 130,
			Campus_LeftToilet = 131,
			Campus_RightToilet = 132,
			Campus_LeftCorridor = 133,
			Campus_RightCorridor = 134,
			Campus_GuitaristRoom = 135,
			Campus_SportRoom = 136,
			Campus_DirtyRoom = 137,
			Campus_GreyRoom = 138,
			Campus_PinkRoom = 139,
			Campus_SimpleRoom = 140,
			Campus_Outside = 141,
			#endregion
			#region CyberPunk
			CyberPunk_Stop = 150,
			CyberPunk_DjArea = 151,
			CyberPunk_Banquet = 152,
			CyberPunk_MainCorridor = 153,
			CyberPunk_Corridor = 154,
			CyberPunk_Railway = 155,
			#endregion
		}

		public enum LockedAreasE {
			Sawmill_Water = Areas.Sawmill_Water,
			Roof_Pool = 1,
			Vegas_Pool = Areas.Vegas_Pool,
			Halloween_Operating = Areas.Halloween_Operating
		}

		public enum OutdoorsAreasE {
			House_Outdoor = Areas.House_Outdoor,
			Rancho_GarageYard = Areas.Rancho_GarageYard,
			Rancho_StableYard = Areas.Rancho_StableYard,
			Rancho_Yard = Areas.Rancho_Yard,
			Rancho_Road = Areas.Rancho_Road,
			Halloween_Outside = Areas.Halloween_Outside,
		}

		public enum AreaActions {
			CastOut,
			CastOutAndNoTargetIn,
			CastOutAndDisableArea,
			CastOutAndMaskedArea,
			CastOutWithoutPlayer,
			CallIn,
			CallAllIn,
			CallAllInAndLock,
			Unlock,
			UnlockDisabled
		}
		#endregion

		#region Global var

		/// <summary>
		/// Cache from area to the child objects of the same-named zone under the host; their
		/// renderer bounds define where the area is.
		/// </summary>
		private static readonly Dictionary<Areas, List<GameObject>> areaZones = new Dictionary<Areas, List<GameObject>>();

		private static Dictionary<Areas, UObjDoorsAi> Passes = new Dictionary<Areas, UObjDoorsAi>();

		/// <summary>
		/// Trees started by LeaveArea and LockAreas (GoOutBeh) and by CallInArea (GoInBeh); being
		/// public and static, a change applies to all later actions.
		/// </summary>
		public static BehaviourController.TreeBehE GoOutBeh = BehaviourController.TreeBehE.GoOutRoomBeh;
		public static BehaviourController.TreeBehE GoInBeh = BehaviourController.TreeBehE.GoInRoomBeh;

		/// <summary>
		/// Set by each CallInArea call and read back through GetCallInAreas; it is null until the
		/// first call-in.
		/// </summary>
		private static Areas[] _callInAreas;
		#endregion

		#region Area methods

		/// <summary>
		/// Pushes the area root to Z -10 and activates it, deactivates every child zone, then fills
		/// the zone cache.
		/// </summary>
		public static void Init() {
			_host = GameObject.Find("AssetRoot/Level/Areas");
			GOManager.SetZ(_host, -10f, true);
			GOManager.SetActive(_host, true);
			GOManager.GetAllChilds(_host).ForEach(e => GOManager.SetActive(e, false));
			GetZones();
		}

		/// <summary>
		/// Each Areas name, All included, is looked up as a child of the host; values without a
		/// matching child stay out of the cache.
		/// </summary>
		private static void GetZones() {
			if (_host == null)
				Init();
			areaZones.Clear();
			foreach (var area in Enum.GetValues(typeof(Areas))) {
				var tmp = GOManager.GetChildByName(_host, area.ToString());
				if (tmp != null && !areaZones.ContainsKey((Areas)area))
					areaZones.Add((Areas)area, GOManager.GetAllChilds(tmp));
			}
		}

		/// <summary>
		/// Matches by name, not by number, so only the member names of LockedAreasE decide the
		/// result.
		/// </summary>
		public static bool IsAreaLocked(Areas area) {
			foreach (var areaLocked in Enum.GetValues(typeof(LockedAreasE))) {
				if (area.ToString() == areaLocked.ToString())
					return true;
			}
			return false;
		}

		public static bool IsObjectInClosedArea(Vector3 pos) {
			return IsAreaLocked(GetObjectArea(pos));
		}

		public static Areas GetObjectArea(Vector3 position) {
			// Fallback box is 1x1 around the point and 500 deep in Z, so the second pass ignores
			// depth and catches points just off a zone's edge.
			var bound = new Bounds(position, new Vector3(1f, 1f, 500f));

			if (areaZones.Keys.Count == 0)
				GetZones();

			// FirstOrDefault yields default(Areas), which is All (0), when no zone contains the
			// point, and that triggers the looser intersect pass.
			var area = areaZones.Keys.FirstOrDefault(areas => areaZones[areas].Any(o => o.transform.renderer.bounds.Contains(position)));
			if (area == Areas.All)
				area = areaZones.Keys.FirstOrDefault(areas => areaZones[areas].Any(o => o.transform.renderer.bounds.Intersects(bound)));

			return area;
		}

		/// <summary>
		/// Tests the NPC's Face renderer bounds against the zones; each passed area must be in the
		/// cache, or the dictionary indexer throws.
		/// </summary>
		public static bool InAreas(NpcBase npc, params Areas[] areas) {
			if (areaZones.Keys.Count == 0)
				GetZones();

			return areas.Where(area => areaZones[area].Any(o => o.transform.renderer.bounds.Intersects(npc.Face.transform.renderer.bounds))).Any();
		}

		public static List<NpcBase> GetNpcsInAreas(params Areas[] areas) {
			if (areaZones.Keys.Count == 0)
				GetZones();

			// An NPC counts if it stands in one of the areas or its current target lies in one, so
			// NPCs on their way there are included.
			return NpcController.GetNpcList().Where(npc => areas.Contains(npc.GetArea()) || (npc.GetCurrentTarget() != null && areas.Contains(npc.GetCurrentTarget().Location))).ToList();
		}

		public static List<NpcBase> GetNpcsInDirectTargetAreas(params Areas[] areas) {
			if (areaZones.Keys.Count == 0)
				GetZones();

			// Only the NPC's present area counts here; its target is ignored.
			return NpcController.GetNpcList().Where(npc => areas.Contains(npc.GetArea())).ToList();
		}

		private static void GetPasses() {
			var assetRoot = GameObject.Find("AssetRoot");
			var level = GOManager.GetChildByName(assetRoot, "Level");
			var area = GOManager.GetChildByName(level, "UObjectsContainer");
			var dynamicZ = GOManager.GetChildByName(area, "DynamicZ");
			var passes = GOManager.GetAllChilds(dynamicZ);
			foreach (var go in passes) {
				var door = go.GetComponent<UObjDoorsAi>();
				if (door != null && !string.IsNullOrEmpty(door.Tag)) {
					var area1 = (Areas)Enum.Parse(typeof(Areas), door.Tag);
					if (!Passes.ContainsKey(area1))
						Passes.Add(area1, door);
				}
			}
		}

		private static void LockPass(bool act = true, params Areas[] areas) {
		}

		public static void SetCallInAreas(params Areas[] area) {
			_callInAreas = area;
		}

		public static Areas[] GetCallInAreas() {
			return _callInAreas;
		}

		private static string clipNamePart;
		private static int maxNpcCount;
		public static bool isCorrectCount = false;

		/// <summary>
		/// The log reads areas[0], so at least one area must be passed.
		/// </summary>
		public static void AreaAction(AreaActions act, params Areas[] areas) {
			Debug.Log("AreaAction "+act+" "+areas[0]);
			switch (act) {
				case AreaActions.CastOut:
					LeaveArea(false, areas);
					break;
				case AreaActions.CastOutAndNoTargetIn:
					TargetController.LockAreaNodes(areas);
					LeaveArea(false, areas);
					break;
				case AreaActions.CastOutAndDisableArea:
					TargetController.LockAreaNodes(areas);
					LeaveArea(false, areas);
					TargetController.DisableAreaNodes(areas);
					LockPass(true, areas);
					break;
				case AreaActions.CastOutWithoutPlayer:
					LeaveArea(true, areas);
					break;
				case AreaActions.CastOutAndMaskedArea:
					LeaveArea(false, areas);
					TargetController.MaskedAreaNodes(areas);
					break;
				case AreaActions.CallIn:
					isCorrectCount = true;
					CallInArea(areas);
					break;
				case AreaActions.CallAllIn:
					isCorrectCount = false;
					UnlockAreas(true, areas);
					CallInArea(areas);
					break;
				case AreaActions.CallAllInAndLock:
					isCorrectCount = false;
					// Locks every other area first, so NPCs there are sent out, then opens and
					// enables the requested ones before calling NPCs in.
					LockAreas(AreasExpect(areas));
					UnlockAreas(true, areas);
					CallInArea(areas);
					break;
				case AreaActions.Unlock:
					UnlockAreas(false, areas);
					break;
				case AreaActions.UnlockDisabled:
					UnlockAreas(true, areas);
					break;
			}
			// Reset after every action so a filter or cap set for one call never leaks into the
			// next.
			SetClipNamePart(null);
			SetMaxNpcCount(0);
		}

		/// <summary>
		/// Drops cops, creatures, static, drunk-asleep, dead and special NPCs, NPCs calling cops
		/// and the player, and keeps only NPCs whose clip name starts with clipNamePart.
		/// </summary>
		private static List<NpcBase> FilterNpc(List<NpcBase> list, bool noPlayer = false) {
			var npcs = new List<NpcBase>();
			var npcsToFilter = new List<NpcBase>();
			if (noPlayer)
				npcsToFilter =
					list.Where(e => !e.StatusData.IsCop)
						.Where(r => !r.StatusData.IsCreature)
						.Where(q => !q.StatusData.IsStatic)
						.Where(q => !q.StatusData.IsDrunkSleep)
						.Where(d => !d.StatusData.IsDead)
						.Where(c => !c.StatusData.IsSpecial)
						.Where(a => !a.StatusData.IsCallingCops)
						.Where(s => s.ClipNameStartsWith(clipNamePart))
						.Where(t => !t.StatusData.IsPlayer).ToList();
			else
				npcsToFilter =
					list.Where(e => !e.StatusData.IsCop)
						.Where(r => !r.StatusData.IsCreature)
						.Where(d => !d.StatusData.IsDead)
						.Where(q => !q.StatusData.IsDrunkSleep)
						.Where(c => !c.StatusData.IsSpecial)
						.Where(t => !t.StatusData.IsPlayer)
						.Where(a => !a.StatusData.IsCallingCops)
						.Where(s => s.ClipNameStartsWith(clipNamePart))
						.Where(q => !q.StatusData.IsStatic).ToList();


			int count = 0;
			// A positive cap keeps the first maxNpcCount NPCs in list order: with a cap of 3 and 5
			// candidates, the first 3 are kept; 0 or less keeps all.
			if (maxNpcCount > 0) {
				foreach (var npc in npcsToFilter) {
					if (count < maxNpcCount) {
						npcs.Add(npc);
						count++;
					}
				}
			} else
				npcs = npcsToFilter;

			return npcs;
		}

		/// <summary>
		/// Returns every Areas value not in the argument, All included.
		/// </summary>
		private static Areas[] AreasExpect(params Areas[] areas) {
			var all = (Areas[])Enum.GetValues(typeof(Areas));
			return all.Except(areas).ToArray();
		}

		private static void LeaveArea(bool noPlayer = false, params Areas[] areas) {
			var npcsInAreas = FilterNpc(GetNpcsInAreas(areas), noPlayer);
		

			if (npcsInAreas.Count != 0) {
				npcsInAreas.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoOutBeh));
			}
		}

		/// <summary>
		/// Locks the area nodes first so the NPCs sent out cannot pick targets back inside.
		/// </summary>
		public static void LockAreas(params Areas[] areas) {
			TargetController.LockAreaNodes(areas);
			var npcsInAreas = FilterNpc(GetNpcsInAreas(areas), false);

			if (npcsInAreas.Count != 0) {
				npcsInAreas.ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoOutBeh));
			}
		}

		/// <summary>
		/// NPCs already inside one of the areas are never called.
		/// </summary>
		private static void CallInArea(params Areas[] areas) {
			SetCallInAreas(areas);
			// In the call-all mode every filtered NPC outside the areas gets GoInBeh.
			if (!isCorrectCount) {
				var npcs = FilterNpc(NpcController.GetNpcList(), true).Where(e => !areas.Contains(e.GetArea()));

				npcs.ToList().ForEach(e => BehaviourController.LoadAndRunTree(e.BaseAiComp, GoInBeh));
			} else {
				var npcs = FilterNpc(NpcController.GetNpcList(), !isCorrectCount).Where( e => !areas.Contains(e.GetArea())).ToList();
				// Lazy query; it is evaluated again by Count() and by ToList().
				var nodes = TargetController.GetUnbusyTargetsList().Where(e => areas.Contains(e.Location));

				if (npcs.Count > 0 && nodes.Count() > 0) {
					// One GoInBeh is started per free target node in the areas, each on a randomly
					// picked NPC (Range's int upper bound is exclusive), so with 3 free nodes and
					// 5 NPCs, 3 trees start and one NPC may be picked more than once.
					nodes.ToList().ForEach(e => BehaviourController.LoadAndRunTree(npcs[UnityEngine.Random.Range(0, npcs.Count)].BaseAiComp, GoInBeh));
				}
			}
		}

		public static void UnlockAreas(bool enableDisabled, params Areas[] areas) {
			// All in the first slot expands to every Areas value; any later elements are then
			// ignored.
			if (areas[0] == Areas.All)
				areas = (Areas[])Enum.GetValues(typeof(Areas));
			LockPass(false, areas);
			TargetController.UnlockAreaNodes(areas);
			if (enableDisabled)
				TargetController.EnableAreaNodes(areas);

			// Requested after the node changes so pathfinding picks up the newly opened nodes.
			TargetController.NeedRescanAstar();
			
		}

		public void OnDestract() {
			areaZones.Clear();
			_host = null;
		}
		/// <summary>
		/// Empties the zone cache and drops the host; later lookups see an empty cache and rebuild
		/// it through Init.
		/// </summary>
		internal static void Destruct() {
			areaZones.Clear();
			_host = null;
		}
		#endregion

		public static void SetClipNamePart(string namePart) {
			clipNamePart = namePart;
		}

		public static void SetMaxNpcCount(int count) {
			maxNpcCount = count;
		}

		/// <summary>
		/// Only these three areas count as water.
		/// </summary>
		public static bool IsWater(AreaManager.Areas areaThis) {
			return areaThis == AreaManager.Areas.Roof_Pool ||
			areaThis == AreaManager.Areas.Sawmill_Water ||
			areaThis == AreaManager.Areas.Vegas_Pool;
		}
	}
}
