/*
 * Keeps one shared instance that stores the workshop scene's container objects, found by name
 * under "AssetRoot", and the editor's runtime state: the current background level, the last
 * spawned scroll item and a list of edit items with no repeated clips. Init fills in the
 * containers and the workshop roots. Members that use those fields, such as FadeOutLogo with
 * LogoBg, rely on Init having run first. Other code gets the edit item list by reference from
 * GetItemsList and empties it through ClearAllEditItems.
 */
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Workshop;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
	public class WorkshopController
	{
		public GameObject AssetRoot;

		public GameObject LevelContainer;

		public GameObject AstarContainer;

		public GameObject RoomNodesContainer;

		public GameObject ObjectsContainer;

		public GameObject DynamicObjectsContainer;

		public GameObject UObjectsContainer;

		public GameObject UObjectsDynamicContainer;

		public GameObject GuiContainer;

		public GameObject NpcContainer;

		public GameObject WallsContainer;

		public GameObject AudioTriggerContainers;

		public GameObject LogoBg;

		public GameObject WorkshopRoot;

		public GameObject NodesRoot;

		public GameObject ObjectRoot;

		public UIPanel UiRoot;

		private List<WorkshopEditItem> _editItemList = new List<WorkshopEditItem>();

		private List<ScrollItemBase> _cachedItemList = new List<ScrollItemBase>();

		/// <summary>
		/// Assigned once in the static constructor, so Instance is non-null from the first use of
		/// the type.
		/// </summary>
		private static readonly WorkshopController _instance;

		/// <summary>
		/// Holds at most one item; each AddToLastSpawnedCache call replaces the previous one.
		/// </summary>
		private ScrollItemBase _lastSpawnedCache;

		/// <summary>
		/// Stays OpenAirWorkshop until SetCurrentBackTid is called.
		/// </summary>
		private LevelManager.Levels _currLevelTid = LevelManager.Levels.OpenAirWorkshop;

		public static WorkshopController Instance
		{
			get
			{
				return WorkshopController._instance;
			}
		}

		static WorkshopController()
		{
			WorkshopController._instance = new WorkshopController();
		}

		/// <summary>
		/// The order of these lookups matters. Each one searches under a container set on an
		/// earlier line, for example RoomNodesContainer under AstarContainer, which is under
		/// LevelContainer.
		/// </summary>
		public static void Init()
		{
			WorkshopController.Instance.AssetRoot = GameObject.Find("AssetRoot");
			WorkshopController.Instance.LevelContainer = GOManager.GetChildByName(WorkshopController.Instance.AssetRoot, "Level");
			WorkshopController.Instance.AstarContainer = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "Astar");
			WorkshopController.Instance.RoomNodesContainer = GOManager.GetChildByName(WorkshopController.Instance.AstarContainer, "RoomNodesParent");
			WorkshopController.Instance.ObjectsContainer = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "Objects");
			WorkshopController.Instance.DynamicObjectsContainer = GOManager.GetChildByName(WorkshopController.Instance.ObjectsContainer, "DynamicZ");
			WorkshopController.Instance.WallsContainer = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "Walls");
			WorkshopController.Instance.UObjectsContainer = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "UObjectsContainer");
			WorkshopController.Instance.AudioTriggerContainers = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "AudioTriggerContainers");
			WorkshopController.Instance.UObjectsDynamicContainer = GOManager.GetChildByName(WorkshopController.Instance.UObjectsContainer, "DynamicZ");
			WorkshopController.Instance.NpcContainer = GOManager.GetChildByName(WorkshopController.Instance.LevelContainer, "NpcContainer");
			WorkshopController.Instance.GuiContainer = GOManager.GetChildByName(WorkshopController.Instance.AssetRoot, "Gui");
			WorkshopController.Instance.LogoBg = GOManager.GetChildByName(WorkshopController.Instance.GuiContainer, "LogoBg");
			WorkshopController.Instance.UiRoot = GOManager.GetChildByName(WorkshopController.Instance.GuiContainer, "2D UI").GetComponent<UIPanel>();
			WorkshopController.InitWorkshopRoots();
		}

		/// <summary>
		/// An existing WorkshopRoot in the scene is reused. NodesRoot and ObjectRoot are created
		/// new on every call and parented under it.
		/// </summary>
		private static void InitWorkshopRoots()
		{
			WorkshopController.Instance.WorkshopRoot = GameObject.Find("WorkshopRoot");
			if (WorkshopController.Instance.WorkshopRoot == null)
			{
				WorkshopController.Instance.WorkshopRoot = new GameObject("WorkshopRoot");
			}
			WorkshopController.Instance.NodesRoot = new GameObject("NodesRoot");
			WorkshopController.Instance.NodesRoot.transform.parent = WorkshopController.Instance.WorkshopRoot.transform;
			WorkshopController.Instance.ObjectRoot = new GameObject("ObjectRoot");
			WorkshopController.Instance.ObjectRoot.transform.parent = WorkshopController.Instance.WorkshopRoot.transform;
		}

		public static LevelManager.Levels GetCurrentBackTid()
		{
			return WorkshopController.Instance._currLevelTid;
		}

		/// <summary>
		/// Also copies the level onto the main menu enter point when one exists, so both hold the
		/// same value; when it is null, only the local field changes.
		/// </summary>
		public static void SetCurrentBackTid(LevelManager.Levels levelTid)
		{
			WorkshopController.Instance._currLevelTid = levelTid;
			if (AppLoaderMainMenu.enterPoint != null)
				AppLoaderMainMenu.enterPoint.Level = levelTid;
		}

		public static void AddToLastSpawnedCache(ScrollItemBase item)
		{
			WorkshopController._instance._lastSpawnedCache = item;
		}

		/// <summary>
		/// Does nothing until an item has been cached.
		/// </summary>
		public static void ActivateLastSpawned()
		{
			if (WorkshopController._instance._lastSpawnedCache != null)
			{
				WorkshopController._instance._lastSpawnedCache.SpawnItem();
			}
		}

		/// <summary>
		/// Sends each element to the single-item overload, so the same null and duplicate checks
		/// apply to every entry.
		/// </summary>
		public static void AddNewEditItem(List<WorkshopEditItem> item)
		{
			if (item == null || item.Count <= 0)
			{
				return;
			}
			item.ForEach(delegate(WorkshopEditItem e)
			{
				WorkshopController.AddNewEditItem(e);
			});
		}

		/// <summary>
		/// Items whose Clip is null are ignored. Duplicates are detected by the Clip's instance ID,
		/// and the first one added is kept. Example: adding items A and B that share one clip
		/// object stores only A. Because stored items always have a non-null Clip, the check below
		/// can read e.Clip safely.
		/// </summary>
		public static void AddNewEditItem(WorkshopEditItem item)
		{
			if (item == null || item.Clip == null)
			{
				return;
			}
			if (WorkshopController.Instance._editItemList.All((WorkshopEditItem e) => e.Clip.GetInstanceID() != item.Clip.GetInstanceID()))
			{
				WorkshopController.Instance._editItemList.Add(item);
			}
		}

		/// <summary>
		/// Returns the live list, not a copy, so changes made by callers change the stored list.
		/// </summary>
		public static List<WorkshopEditItem> GetItemsList()
		{
			return WorkshopController.Instance._editItemList;
		}

		/// <summary>
		/// Each item is destructed before the list is emptied, so no item is dropped from the list
		/// without its Destruct call.
		/// </summary>
		public static void ClearAllEditItems()
		{
			WorkshopController.Instance._editItemList.ForEach(delegate(WorkshopEditItem e)
			{
				e.Destruct();
			});
			WorkshopController.Instance._editItemList.Clear();
		}

		/// <summary>
		/// The logo is forced to full alpha and made active before the fade starts, so the fade
		/// always begins from a visible logo. The callback passed in is called through the fader's
		/// OnFadeOut.
		/// </summary>
		public static void FadeOutLogo(Action onFadeIn)
		{
			Alpha alpha = new Alpha(WorkshopController.Instance.LogoBg);
			alpha.SetAlpha(1.0);
			WorkshopController.Instance.LogoBg.SetActive(true);
			alpha.OnFadeOut = onFadeIn;
			alpha.FadeOut(0.0, 20, 0);
		}
	}
}
