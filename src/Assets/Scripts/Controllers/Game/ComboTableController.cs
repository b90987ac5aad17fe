/*
 * Plays one-shot banner animations such as Combo and Danger over the GUI. Init loads the
 * Gui/ComboTable prefab under the given parent and caches one animator per banner child.
 * ShowComboTableAnimation adds a task to its TaskExecutor that plays the chosen animator, followed
 * by a Pause(10) on the same executor. Each animation fades out and deactivates its object when it
 * finishes.
 */
using Assets.Scripts.Core.Effects;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class ComboTableController : MonoBehaviour
	{
		GameObject guiParent;
		GameObject clip;

		tk2dSpriteAnimator comboAnimation;
		tk2dSpriteAnimator dangerAnimation;
		tk2dSpriteAnimator destructorAnimation;
		tk2dSpriteAnimator fireShowAnimation;
		tk2dSpriteAnimator secretAgentAnimation;

		private TaskExecutor taskManager = new TaskExecutor();

		/// <summary>
		/// No has no case in ShowComboTableAnimation, so requesting it does nothing.
		/// </summary>
		public enum ComboTableE
		{
			No,
			Combo,
			Danger,
			Destructor,
			FireShow,
			SecretAgent
		}

		public void Init(GameObject parent)
		{
			guiParent = parent;
			clip = GOManager.LoadFromResources("Gui/ComboTable");
			GOManager.SetParent(guiParent, clip, true);

			comboAnimation = clip.GetChildByName("Combo").GetComponent<tk2dSpriteAnimator>();
			dangerAnimation = clip.GetChildByName("Danger").GetComponent<tk2dSpriteAnimator>();
			destructorAnimation = clip.GetChildByName("Destructor").GetComponent<tk2dSpriteAnimator>();
			fireShowAnimation = clip.GetChildByName("FireShow").GetComponent<tk2dSpriteAnimator>();
			secretAgentAnimation = clip.GetChildByName("SecretAgent").GetComponent<tk2dSpriteAnimator>();
		}

		public void Destruct()
		{
			GOManager.Destroy(clip);
		}

		public void ShowComboTableAnimation(ComboTableE type)
		{
			switch (type)
			{
				case ComboTableE.Combo:
					taskManager.AddInstantTask(new TaskAction(() => {ShowComboAnimation(comboAnimation);}));
					taskManager.Pause(10);
					break;
				case ComboTableE.Danger:
					taskManager.AddInstantTask(new TaskAction(() => {ShowComboAnimation(dangerAnimation);}));
					taskManager.Pause(10);
					break;
				case ComboTableE.Destructor:
					taskManager.AddInstantTask(new TaskAction(() => {ShowComboAnimation(destructorAnimation);}));
					taskManager.Pause(10);
					break;
				case ComboTableE.FireShow:
					taskManager.AddInstantTask(new TaskAction(() => {ShowComboAnimation(fireShowAnimation);}));
					taskManager.Pause(10);
					break;
				case ComboTableE.SecretAgent:
					taskManager.AddInstantTask(new TaskAction(() => {ShowComboAnimation(secretAgentAnimation);}));
					taskManager.Pause(10);
					break;
			}
		}


		/// <summary>
		/// Creates a new Alpha for each play and activates the object before playing. Completion is
		/// assigned with "=", so only the latest handler runs. When the clip ends, the object fades
		/// out, then is deactivated and its Alpha destroyed.
		/// </summary>
		private void ShowComboAnimation(tk2dSpriteAnimator animation)
		{
			var alpha = new Alpha(animation.gameObject);
			animation.gameObject.SetActive(true);
			animation.Play();
			animation.AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) 
			{
				alpha.FadeOut(0, 10, 100);
				alpha.OnFadeOut = delegate { 
					animation.gameObject.SetActive(false);
					alpha.Destruct();
				};    
			};
		}
	}
}
