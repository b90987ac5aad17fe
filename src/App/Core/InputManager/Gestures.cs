using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.DisplayManager;
using UnityEngine;

namespace App.Core.InputManager
{
	/// <summary>
	/// Static registry of gestures. A host object polls the mouse every frame: a press, a move
	/// while pressed and a release become StartTouch, MoveTouch and FinishTouch of finger 0, with
	/// the object under the pointer (the collider the main camera's ray hits first) as target, fed
	/// to the gestures in ascending depth.
	/// </summary>
	public static class Gestures
	{
		private static List<SimpleGesture> _list = new List<SimpleGesture>();
		private static GesturesHost _host;
		private static bool _pressed;
		private static Vector3 _position;

		/// <summary>
		/// Creates the host of this scene; the host goes with the scene.
		/// </summary>
		public static void Init()
		{
			if (_host != null)
				return;

			GameObject hostObject = new GameObject("Gestures");
			_host = hostObject.AddComponent<GesturesHost>();
			_pressed = false;
		}

		/// <summary>
		/// Forgets every gesture and any touch in progress.
		/// </summary>
		public static void Reset()
		{
			_list.Clear();
			_pressed = false;
		}

		public static void Add(SimpleGesture gesture)
		{
			if (gesture == null || _list.Contains(gesture))
				return;

			_list.Add(gesture);
		}

		public static void Remove(SimpleGesture gesture)
		{
			_list.Remove(gesture);
		}

		/// <summary>
		/// Runs a gesture's timer on the host, which Init creates if it has not yet.
		/// </summary>
		public static Coroutine StartCoroutine(IEnumerator routine)
		{
			Init();
			return _host.StartCoroutine(routine);
		}

		/// <summary>
		/// Scale of the display against the normal one (1, 1.5 for Full HD, 2 for Retina), for the
		/// gestures' pixel thresholds.
		/// </summary>
		public static float DisplayMultiple()
		{
			return DisplayController.FloatMult(1f);
		}

		private static void EnterFrame()
		{
			Vector3 position = Input.mousePosition;

			if (Input.GetMouseButtonDown(0))
			{
				_pressed = true;
				GameObject target = GetTargetUnderPointer(position);
				Feed(gesture => gesture.StartTouch(0, 1, position, target));
			}
			else if (_pressed && Input.GetMouseButton(0) && position != _position)
			{
				GameObject target = GetTargetUnderPointer(position);
				Feed(gesture => gesture.MoveTouch(0, 1, position, target));
			}

			if (_pressed && Input.GetMouseButtonUp(0))
			{
				_pressed = false;
				GameObject target = GetTargetUnderPointer(position);
				Feed(gesture => gesture.FinishTouch(0, 0, position, target));
			}

			_position = position;
		}

		/// <summary>
		/// Works on a copy, so a handler may add or remove gestures; one removed meanwhile is
		/// skipped.
		/// </summary>
		private static void Feed(System.Action<SimpleGesture> touch)
		{
			List<SimpleGesture> gestures = _list.OrderBy(gesture => gesture._depth).ToList();
			foreach (SimpleGesture gesture in gestures)
			{
				if (_list.Contains(gesture))
					touch(gesture);
			}
		}

		private static GameObject GetTargetUnderPointer(Vector3 position)
		{
			Camera camera = Camera.main;
			if (camera == null)
				return null;

			Ray ray = camera.ScreenPointToRay(position);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, 1e3f))
				return hitInfo.collider.gameObject;

			return null;
		}

		private class GesturesHost : MonoBehaviour
		{
			private void Update()
			{
				EnterFrame();
			}
		}
	}
}
