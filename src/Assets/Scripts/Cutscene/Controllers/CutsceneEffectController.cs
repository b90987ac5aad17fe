using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.ParticlesSystem;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
	/// <summary>
	/// The particle emitters of a cutscene: the children of its "Emmiters", by name.
	/// </summary>
	public class CutsceneEffectController
	{
		public static Dictionary<string, ZennerelEmitter> Emmiters { get; private set; }

		public static void Init(GameObject cut)
		{
			Emmiters = new Dictionary<string, ZennerelEmitter>();
			GameObject emmiters = GOManager.GetChildByName(cut, "Emmiters");
			if (emmiters == null)
			{
				return;
			}
			foreach (GameObject child in GOManager.GetAllChilds(emmiters))
			{
				ZennerelEmitter emitter = child.GetComponent<ZennerelEmitter>();
				if (emitter != null && !Emmiters.ContainsKey(child.name))
				{
					Emmiters.Add(child.name, emitter);
				}
			}
		}

		internal static void Destruct()
		{
			if (Emmiters != null)
			{
				Emmiters.Clear();
			}
		}
	}
}
