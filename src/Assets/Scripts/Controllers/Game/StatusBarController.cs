using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	/// <summary>
	/// Status bar of the level HUD, on AssetRoot/Gui/StatusBarContainer. It shows three hints,
	/// each a child text: InteractionSign (an object in reach), BodySign (a body to pick up or
	/// hide) and ItemSign (what the carried item does). The player hides and shows them again
	/// every frame, so what was asked last in a frame is applied once, in LateUpdate.
	/// </summary>
	public class StatusBarController : MonoBehaviour
	{
		private const int INTERACTION = 0;
		private const int BODY = 1;
		private const int ITEM = 2;

		private readonly string[] _signNames = { "InteractionSign", "BodySign", "ItemSign" };
		private GameObject[] _signs;
		private tk2dTextMesh[] _texts;
		private string[] _wanted = new string[3];
		private string[] _shown = new string[3];
		private bool _isInit;

		private void Awake()
		{
			Init();
		}

		private void Init()
		{
			if (_isInit)
				return;

			_signs = new GameObject[_signNames.Length];
			_texts = new tk2dTextMesh[_signNames.Length];
			for (int i = 0; i < _signNames.Length; i++)
			{
				_signs[i] = GOManager.GetChildByName(gameObject, _signNames[i]);
				if (_signs[i] != null)
				{
					_texts[i] = _signs[i].GetComponent<tk2dTextMesh>();
					_signs[i].SetActive(false);
				}
			}
			_isInit = true;
		}

		public void ShowIteractionSign(string text)
		{
			_wanted[INTERACTION] = text ?? string.Empty;
		}

		public void HideIteractionSign()
		{
			_wanted[INTERACTION] = null;
		}

		public void ShowIteractionBodySign(string text)
		{
			_wanted[BODY] = text ?? string.Empty;
		}

		public void HideIteractionBodySign()
		{
			_wanted[BODY] = null;
		}

		public void ShowItemSign(string text)
		{
			_wanted[ITEM] = text ?? string.Empty;
		}

		public void HideItemSign()
		{
			_wanted[ITEM] = null;
		}

		private void LateUpdate()
		{
			Init();
			for (int i = 0; i < _signs.Length; i++)
			{
				if (_wanted[i] == _shown[i])
					continue;

				_shown[i] = _wanted[i];
				if (_signs[i] == null)
					continue;

				if (_wanted[i] == null)
				{
					_signs[i].SetActive(false);
					continue;
				}

				_signs[i].SetActive(true);
				if (_texts[i] != null)
				{
					_texts[i].text = _wanted[i];
					_texts[i].Commit();
				}
			}
		}
	}
}
