/*
 * Lets plain classes run code on Unity's Update, FixedUpdate and LateUpdate without being
 * components. A single instance keeps three action lists, and FrameCreatorScript, which Init
 * attaches to a new object under EnterPoint, calls the matching Invoke method each frame. Init
 * must run before any Add call, because adds before it are dropped.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;
using System;

namespace Assets.Scripts.Core.FrameManager
{
	public class FrameCreator
	{
		private static readonly FrameCreator instance = null;
		private bool _isInit;

		private List<System.Action> _actionListNormal = new List<System.Action>();
		private List<System.Action> _actionListFixed = new List<System.Action>();
		private List<System.Action> _actionListLateUpdate = new List<System.Action>();
		private GameObject _object;
		private GameObject _parent;
		
		private string _parentName = "EnterPoint";
		private string _objectName = "FrameCreator";

		private static float _timeLeft = 0;
		
		private FrameCreator()
		{
		}

		static FrameCreator()
		{
			instance = new FrameCreator();
			_timeLeft = 0;
		}

		public static FrameCreator Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// Needs an object named EnterPoint to parent to. Add calls are accepted only after the
		/// script is attached.
		/// </summary>
		public static void Init()
		{
			Instance._parent = GameObject.Find(Instance._parentName);
			Instance._object = new GameObject(Instance._objectName);
			GOManager.SetParent(Instance._parent, Instance._object, true);
			if (Instance._object != null) {
				Instance._object.AddComponent<FrameCreatorScript>();
				Instance._isInit = true;
			}
		}

		/// <summary>
		/// Actions added during the loop run in the same pass. Removing one at or before index i
		/// shifts the rest down, so the next action waits for the following pass.
		/// </summary>
		public static void InvokeFixed()
		{
			// An index loop: an action may add or remove actions while the list runs.
			for (int i = 0; i < Instance._actionListFixed.Count; i++)
			{
				Instance._actionListFixed[i]();
			}
		}

		public static void InvokeNormal()
		{
			// An index loop: an action may add or remove actions while the list runs.
			for (int i = 0; i < Instance._actionListNormal.Count; i++)
			{
				Instance._actionListNormal[i]();
			}
		}

		public static void InvokeLateUpdate()
		{
			// An index loop: an action may add or remove actions while the list runs.
			for (int i = 0; i < Instance._actionListLateUpdate.Count; i++)
			{
				Instance._actionListLateUpdate[i]();
			}
		}

		/// <summary>
		/// Removing first keeps each delegate in the list at most once and moves a re-added one to
		/// the end. Equal delegates, the same method on the same target, count as one.
		/// </summary>
		public static void AddFixed(System.Action act)
		{
			if (!Instance._isInit) {
				return;
			}
			RemoveFixed(act);
			Instance._actionListFixed.Add(act);
		}

		public static void AddNormal(System.Action act)
		{
			if (!Instance._isInit) {
				return;
			}
			RemoveNormal (act);
			Instance._actionListNormal.Add(act);
		}

		public static void AddLateUpdate(System.Action act)
		{
			if (!Instance._isInit) {
				return;
			}
			RemoveLateUpdate(act);
			Instance._actionListLateUpdate.Add(act);
		}

		public static void RemoveFixed(System.Action act)
		{
			Instance._actionListFixed.Remove(act);
		}

		/// <summary>
		/// Removal happens before act2 runs, so act2 may re-add the same action and it stays.
		/// </summary>
		public static void RemoveFixedAndAct(System.Action act, System.Action act2)
		{
			Instance._actionListFixed.Remove(act);
			act2();
		}

		public static void RemoveNormal(System.Action act)
		{
			Instance._actionListNormal.Remove(act);
		}

		public static void RemoveLateUpdate(System.Action act)
		{
			Instance._actionListLateUpdate.Remove(act);
		}

		public static void CleanFixed()
		{
			Instance._actionListFixed.Clear();
		}

		public static void CleanNormal()
		{
			Instance._actionListNormal.Clear();
		}

		public static void CleanLateUpdate()
		{
			Instance._actionListLateUpdate.Clear();
		}
	}
}
