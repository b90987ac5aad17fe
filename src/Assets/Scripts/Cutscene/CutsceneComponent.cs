/*
 * Runs a cutscene's screenplay as a Behavior Designer tree and builds the child hierarchy that the
 * cutscene controllers look up by name. InitComponent adds only the containers that are missing,
 * so existing content is left as it is.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class CutsceneComponent : MonoBehaviour
	{
		public ExternalBehavior Screenplay;
		private BehaviorTree _sceneTree;

		#region Methods
		public void StartBeh()
		{
			if (Screenplay == null)
			{
				Debug.LogError("Cutscene " + gameObject.name + " hasn`t SceneBeh");
				return;
			}

			// Each call adds a new BehaviorTree component. StartWhenEnabled is held false while
			// the external behavior is assigned, then set back to true before the explicit Start.
			_sceneTree = gameObject.AddComponent<BehaviorTree>();
			_sceneTree.StartWhenEnabled = false;
			_sceneTree.ExternalBehavior = Screenplay;
			_sceneTree.StartWhenEnabled = true;
			_sceneTree.Start();
		}

		public void StopBeh ()
		{
			// Uses the tree created by StartBeh, so StartBeh must have run first.
			_sceneTree.StartWhenEnabled = false;
			_sceneTree.ExternalBehavior = Screenplay;
			_sceneTree.PauseWhenDisabled = true;
			_sceneTree.DisableBehavior(false);
		}

		public void InitComponent () 
		{
			GameObject scene = GOManager.GetChildByName(gameObject, "Scene");
			if (scene == null)
			{
				GameObject _scene = new GameObject("Scene");
				GOManager.SetParent(gameObject, _scene, true);

				// A default scene gets two black background sprites: the back one inactive and the
				// front one active.
				GameObject _bgb = new GameObject("_BgBack") {active = false};
				tk2dSprite bgb = _bgb.AddComponent<tk2dSprite>();
				SpriteManager.SetSprite(bgb, "scDialogBg", "blackBg");
				GOManager.SetParent(_scene, _bgb, true);

				GameObject _bgf = new GameObject("_BgFront") {active = true};
				tk2dSprite bgf = _bgf.AddComponent<tk2dSprite>();
				SpriteManager.SetSprite(bgf, "scDialogBg", "blackBg");
				GOManager.SetParent(_scene, _bgf, true);

				// The shader is swapped only if the tk2d blend shader is found; otherwise the
				// sprites keep their material's shader.
				Shader sh = Shader.Find("tk2d/BlendVertexColor");
				if (sh != null) {
					_bgb.renderer.material.shader = sh;
					_bgf.renderer.material.shader = sh;
				}
			}

			GameObject anims = GOManager.GetChildByName(gameObject, "Animations");
			if (anims == null)
			{
				GameObject _anims = new GameObject("Animations");
				GOManager.SetParent(gameObject, _anims, true);
			}

			GameObject emiters = GOManager.GetChildByName(gameObject, "Emmiters");
			if (emiters == null)
			{
				GameObject _emiters = new GameObject("Emmiters");
				GOManager.SetParent(gameObject, _emiters, true);
			}

			GameObject zoomPoints = GOManager.GetChildByName(gameObject, "FocusPoints");
			if (zoomPoints == null)
			{
				GameObject _zooms = new GameObject("FocusPoints");
				GOManager.SetParent(gameObject, _zooms, true);

				// Adds a default "Start" focus point, which CutsceneZoomController snaps the
				// camera to on Init and Destruct.
				GameObject _zoomStart = new GameObject("Start");
				GOManager.SetParent(_zooms, _zoomStart, true);
				CutsceneZoomPoint zoomStart = _zoomStart.AddComponent<CutsceneZoomPoint>();
			}
		}
		#endregion
	}
}
