using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	/// <summary>
	/// The animated sprites of a cutscene: the children of its "Animations", by name.
	/// </summary>
	public class CutsceneAnimController
	{
		public static Dictionary<string, tk2dSpriteAnimator> Animations { get; private set; }

		public static void Init(GameObject cut)
		{
			Animations = new Dictionary<string, tk2dSpriteAnimator>();
			GameObject animations = GOManager.GetChildByName(cut, "Animations");
			if (animations == null)
			{
				return;
			}
			foreach (GameObject child in GOManager.GetAllChilds(animations))
			{
				tk2dSpriteAnimator animator = child.GetComponent<tk2dSpriteAnimator>();
				if (animator != null && !Animations.ContainsKey(child.name))
				{
					Animations.Add(child.name, animator);
				}
			}
		}

		internal static void Destruct()
		{
			if (Animations != null)
			{
				Animations.Clear();
			}
		}
	}
}
