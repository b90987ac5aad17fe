/*
 * Moves a named cutscene object to or from the position of a point under the cutscene's
 * "MovePoints" child with a HOTween tween, and reports completion through the IsMoved flag. The
 * object is looked up in the image, effect and animation controllers' dictionaries, so those must
 * be initialized before MoveObject runs.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	public class CutsceneMovementController : MonoBehaviour
	{
		public static Dictionary<string, GameObject> MovePoints {get; private set;}
		private static GameObject _scene = null;
		public static bool IsMoved = false;

		public static void Init(GameObject cut)
		{
			_scene = GOManager.GetChildByName(cut, "MovePoints");
			MovePoints = new Dictionary<string, GameObject>();
			List<GameObject> objects = GOManager.GetAllChilds(_scene);

			// When child names repeat, only the first point is kept.
			foreach (GameObject child in objects)
			{
				if (!MovePoints.ContainsKey(child.name)) 
				{
					MovePoints.Add(child.name, child);
				}
			}
		}

		public static void MoveObject (string objName, string nodeName, ObjectMoveDirection direction, float duration, float delay, EaseType ease, int loops = 1, LoopType loopType = LoopType.Restart)
		{
			IsMoved = false;

			// Lookup order is images, then emitters, then animations; the first dictionary that
			// holds the name wins.
			GameObject obj = GetMovementObject(objName);
			if (obj == null)
			{
				Debug.Log("<color=red>MoveObject not found: </color>" + objName);
				MovementComplete();
				return;
			}
			if (!MovePoints.ContainsKey(nodeName)) 
			{
				Debug.Log("<color=red>MovePoints not found: </color>" + nodeName);
				MovementComplete();
				return;
			}

			if (MovePoints[nodeName] == null)
			{
				MovementComplete();
				return;
			}
			
			Vector3 vec = MovePoints[nodeName].transform.position;
			switch (direction)
			{
				case ObjectMoveDirection.To: HOTween.To (obj.transform, duration, new TweenParms().Prop("position", vec).Delay(delay).Ease(ease).Loops(loops, loopType).OnComplete(MovementComplete)); break;
				// From tweens the object from the point's position back to where it is now,
				// instead of toward the point.
				case ObjectMoveDirection.From: HOTween.From (obj.transform, duration, new TweenParms().Prop("position", vec).Delay(delay).Ease(ease).Loops(loops, loopType).OnComplete(MovementComplete)); break;
			}

			// A loop count of 0 marks the move complete right away instead of waiting for the
			// tween's OnComplete.
			if (loops == 0) 
			{
				MovementComplete();
			}
		}

		private static GameObject GetMovementObject (string objName) 
		{
			if (CutsceneImageController.Images.ContainsKey(objName)) {
				return CutsceneImageController.Images[objName];
			}
			if (CutsceneEffectController.Emmiters.ContainsKey(objName)) {
				return CutsceneEffectController.Emmiters[objName].gameObject;
			}
			if (CutsceneAnimController.Animations.ContainsKey(objName)) {
				return CutsceneAnimController.Animations[objName].gameObject;
			}

			return null;
		}

		private static void MovementComplete()
		{
			IsMoved = true;
		}

		internal static void Destruct()
		{
			IsMoved = false;
			// Only the point dictionary is cleared; moved objects keep their positions.
			MovePoints.Clear();
		}

		public enum ObjectMoveDirection
		{
			To = 0,
			From = 1
		}
	}
}
