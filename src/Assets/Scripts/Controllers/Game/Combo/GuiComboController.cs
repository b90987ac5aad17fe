/*
 * Shows the combo multiplier as "NX" on the GUI, writing every text to both a main mesh and a
 * shadow mesh. When a combo restarts, it also shows the previous value. Init finds the children
 * under GuiContainer's ComboMult and must run before any update. Each UpdateComboMult registers
 * CheckHideComboMult with FrameCreator and stamps the current frame. The panel hides once 200
 * frames pass without another update.
 */
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.Combo
{
	public class GuiComboController : MonoBehaviour
	{
		public GameObject Clip;
		private tk2dTextMesh title;
		private tk2dTextMesh titleShadow;
		private tk2dTextMesh comboMult;
		private tk2dTextMesh comboMultShadow;
		private GameObject prevmult;
		private tk2dTextMesh prevComboMult;
		private tk2dTextMesh prevComboMultShadow;

		private int lastTime;
		private int comboMultCount;
		private const int HIDE_TIME = 200;

		public void Init()
		{
			Clip = GameController.Instance.GuiContainer.GetChildByName("ComboMult");
			Clip.SetActive(false);

			var titleG = Clip.GetChildByName("Title");
			title = titleG.GetChildByName("TitleText").GetComponent<tk2dTextMesh>();
			titleShadow = titleG.GetChildByName("TitleShadow").GetComponent<tk2dTextMesh>();

			var scoreG = Clip.GetChildByName("Score");
			comboMult = scoreG.GetChildByName("ScoreText").GetComponent<tk2dTextMesh>();
			comboMultShadow = scoreG.GetChildByName("ScoreShadow").GetComponent<tk2dTextMesh>();

			prevmult = Clip.GetChildByName("PrevScore");
			prevComboMult = prevmult.GetChildByName("ScoreText").GetComponent<tk2dTextMesh>();
			prevComboMultShadow = prevmult.GetChildByName("ScoreShadow").GetComponent<tk2dTextMesh>();

			prevmult.SetActive(false);

			UpdateTitle(Lang.Transl("COMBO").ToUpper() + ": ");
		}

		public void UpdateTitle(string text)
		{
			title.text = text;
			title.Commit();

			titleShadow.text = text;
			titleShadow.Commit();
		}

		/// <summary>
		/// A count that is not higher than the shown one counts as a new combo. The old value moves
		/// to the previous slot, and the display restarts at 1X. For example, with 3X shown, a call
		/// with 2 shows a previous 3X and a main 1X.
		/// </summary>
		public void UpdateComboMult(int text)
		{
			FrameCreator.AddNormal(CheckHideComboMult);
			if (text > comboMultCount)
			{
				comboMultCount = text;
			}
			else
			{
				UpdatePrevComboMult();
				comboMultCount = text = 1;
			}
			comboMult.text = text + "X";
			comboMult.Commit();

			comboMultShadow.text = text + "X";
			comboMultShadow.Commit();

			Clip.SetActive(true);
			// The frame number CheckHideComboMult measures from.
			lastTime = Time.frameCount;
		}


		public void UpdatePrevComboMult()
		{
			Debug.Log("UpdatePrevComboMult");
			prevmult.SetActive(true);
			prevComboMult.text = comboMultCount + "X";
			prevComboMult.Commit();

			prevComboMultShadow.text = comboMultCount + "X";
			prevComboMultShadow.Commit();
		}

		private void CheckHideComboMult()
		{
			// HIDE_TIME is counted in frames, so the on-screen duration depends on frame rate.
			if (Time.frameCount - lastTime >= HIDE_TIME)
			{
				lastTime = Time.frameCount;
				Hide();
			}
		}


		public void Destruct()
		{
			GOManager.Destroy(Clip);
			title = null;
			titleShadow = null;
			comboMult = null;
			comboMultShadow = null;
			FrameCreator.RemoveNormal(CheckHideComboMult);
		}
		
		public void Hide()
		{
			Clip.SetActive(false);
			prevmult.SetActive(false);
		}

		/// <summary>
		/// After a reset, the next update with any positive count displays as is instead of rolling
		/// into the previous slot.
		/// </summary>
		public void ResetCounter()
		{
			comboMultCount = 0;
		}
	}
}
