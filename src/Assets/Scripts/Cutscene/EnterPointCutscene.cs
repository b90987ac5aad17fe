using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Cutscene.Controllers;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// The start of the scene "cutscene": loads the cutscene chosen in Cutscene (the prefab
	/// Cutscenes/&lt;name&gt;), sets up its controllers and plays its screenplay. When the screenplay
	/// has ended, or a key skips it, the main menu is loaded; AppLoaderMainMenu.appLoaderAction is
	/// left as the caller set it, so the menu opens what comes next.
	/// </summary>
	public class EnterPointCutscene : MonoBehaviour
	{
		private const string CutscenesPath = "Cutscenes/";
		private const string NextScene = "MainMenu";

		public static CutsceneController.CutscenesEn Cutscene = CutsceneController.CutscenesEn.Intro;

		private CutsceneComponent _cutscene;
		private BehaviorTree _screenplay;
		private bool _isSkipped;
		private bool _isFinished;

		void Awake()
		{
			Time.timeScale = 1.0f;
			FrameCreator.Init();
			GOManager.Init();
			CutsceneController.Init();

			if (GetComponent<CutsceneTextController>() == null)
			{
				gameObject.AddComponent<CutsceneTextController>();
			}

			tk2dCamera camera = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
			GameObject cut = GOManager.LoadFromResources(CutscenesPath + Cutscene, null);
			if (cut == null)
			{
				Debug.LogError("No cutscene " + CutscenesPath + Cutscene);
				return;
			}
			_cutscene = cut.GetComponent<CutsceneComponent>();
			_cutscene.InitComponent();

			CutsceneTextController.Init(camera);
			CutsceneOverlayController.Init(camera);
			CutsceneImageController.Init(cut);
			CutsceneEffectController.Init(cut);
			CutsceneAnimController.Init(cut);
			CutsceneMovementController.Init(cut);
			CutsceneZoomController.Init(camera, cut);

			_cutscene.StartBeh();
			_screenplay = cut.GetComponent<BehaviorTree>();
			Debug.Log("Cutscene " + Cutscene);
		}

		void Update()
		{
			if (_isFinished)
			{
				return;
			}
			if (!_isSkipped && _cutscene != null && Input.anyKeyDown)
			{
				_isSkipped = true;
				CutsceneOverlayController.OverlayOnSkip(Finish);
				return;
			}
			if (_screenplay == null || _screenplay.ExecutionStatus == TaskStatus.Success || _screenplay.ExecutionStatus == TaskStatus.Failure)
			{
				Finish();
			}
		}

		private void Finish()
		{
			if (_isFinished)
			{
				return;
			}
			_isFinished = true;

			if (_screenplay != null)
			{
				_cutscene.StopBeh();
			}
			if (_cutscene != null)
			{
				CutsceneTextController.Destruct();
				CutsceneImageController.Destruct();
				CutsceneMovementController.Destruct();
				CutsceneOverlayController.Destruct();
				CutsceneZoomController.Destruct();
				CutsceneEffectController.Destruct();
				CutsceneAnimController.Destruct();
			}
			CutsceneController.Destruct();
			Application.LoadLevel(NextScene);
		}
	}
}
