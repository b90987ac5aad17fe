/*
 * Moves and zooms the tk2d camera to named focus points under the cutscene's "FocusPoints" child.
 * Init indexes the points and snaps the camera to "Start" when that point exists. ZoomToPoint
 * stores the target's zoom, location and timing in static fields, and TweenZoom animates toward
 * them, setting IsZoomed when it is done.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	public class CutsceneZoomController
	{
		#region Props data
		// FIELDS
		public static bool IsZoomed = false;
		private static float _zoom = 1f;
		private static Vector3 _loc = new Vector3(0f, 0f, -10f);
		private static float _zoomDuration = 1f;
		private static float _moveDuration = 1f;
		private static EaseType _zoomEase = EaseType.EaseInOutSine;
		private static GameObject _cutScene;
		private static tk2dCamera _cameraZoom;
		// PROPS
		private static Dictionary<string, CutsceneZoomPoint> ZoomPoints {get; set;}
		#endregion

		#region Methods

		public static void Init(tk2dCamera camera, GameObject cut)
		{
			_cameraZoom = camera;
			_cutScene = cut;

			GameObject zoomPoints = GOManager.GetChildByName(_cutScene, "FocusPoints");
			List<GameObject> points = GOManager.GetAllChilds(zoomPoints);
			ZoomPoints = new Dictionary<string, CutsceneZoomPoint>();
			// Dictionary.Add throws on a duplicate child name, and a child without a
			// CutsceneZoomPoint is stored with a null value.
			points.ForEach(e => ZoomPoints.Add(e.name.ToString(), e.GetComponent<CutsceneZoomPoint>()));

			if(ZoomPoints.ContainsKey("Start"))
				ZoomIn(ZoomPoints["Start"]);
		}

		public static void ResetZoom()
		{
			// Durations are zeroed and the camera is snapped straight to zoom 1 at (0, 0, -10);
			// any failure while setting the camera is ignored.
			_zoomDuration = 0f;
			_moveDuration = 0f;
			_zoom = 1f;
			_loc = new Vector3(0f, 0f, -10f);

			try
			{
				_cameraZoom.ZoomFactor = _zoom;
				_cameraZoom.transform.position = _loc;
			}
			catch {}
		}

		public static void ZoomIn (CutsceneZoomPoint zoomPoint)
		{
			_cameraZoom.ZoomFactor = zoomPoint.Zoom;
			// The camera's z is fixed at -10, whatever the point's own depth.
			_cameraZoom.transform.position = new Vector3(zoomPoint.Location.x, zoomPoint.Location.y, -10);
		}

		public static void ZoomToPoint(string pointName, float zoom, float move, EaseType ease)
		{
            IsZoomed = false;

            if (ZoomPoints.ContainsKey(pointName)) 
			{
				var p = ZoomPoints[pointName];

				_zoomDuration = zoom;
				_moveDuration = move;
				_zoomEase = ease;

				_zoom = p.Zoom;
				_loc = new Vector3(p.Location.x, p.Location.y, -10f);
				TweenZoom();
			}
			else 
			{
				// An unknown name only logs, so no tween starts and IsZoomed stays false.
				Debug.Log("<color=red>ZoomPoint not found: </color>" + pointName);
			}
		}

		private static void TweenZoom()
		{
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(ZoomTweenComplete));

			try
			{
				// Both tweens are inserted at time 0, so zoom and movement run together, each with
				// its own duration, and the sequence ends when the longer one finishes.
				sequence.Insert(0, HOTween.To(_cameraZoom, _zoomDuration, new TweenParms().Prop("ZoomFactor", _zoom).Ease(_zoomEase)));
				sequence.Insert(0, HOTween.To(_cameraZoom.transform, _moveDuration, new TweenParms().Prop("position", _loc).Ease(_zoomEase)));
				sequence.Play();
			}
			catch 
			{
				sequence.Kill();
			}
		}

		private static void ZoomTweenComplete()
		{
			IsZoomed = true;
		}

		internal static void Destruct()
		{
			IsZoomed = false;

			// The camera goes back to the Start point before the dictionary is cleared.
			if(ZoomPoints.ContainsKey("Start"))
			{
				ZoomIn(ZoomPoints["Start"]);
			}

			ZoomPoints.Clear();
		}
		#endregion
	}
}
