/*
 * Hover-and-click button built from a "selected" child and a "normal" child. Start caches both and
 * shows only the normal one. Mouse enter and exit toggle the selected child. Mouse down and mouse
 * up run optional callbacks. After ChangeOnClick, each click also swaps both children's sprites
 * between two names.
 */
using System;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.SpriteManager;
using Assets.Scripts.Core.TaskManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game
{
	public class Button : MonoBehaviour
	{
		private GameObject _clip;
		private GameObject _selected;
		private GameObject _normal;
		private bool _isSelected;
		
		private Action _onMouseDown;
		private Action _onMouseUp;
		
		/// <summary>
		/// Stays null until ChangeOnClick runs, so the sprite swap is opt-in.
		/// </summary>
		private Action _change;
		private bool _on;
		private string _from;
		private string _to;

		private void Start()
		{
			_clip = gameObject;
			_selected = _clip.GetChildByName("selected");
			_normal = _clip.GetChildByName("normal");
			_isSelected = false;

			_selected.SetActive(false);
			_normal.SetActive(true);
		}

		public void ChangeOnClick(string from, string to)
		{
			_from = from;
			_to = to;
			_change = Change;
		}

		/// <summary>
		/// Sets both sprites from _from when _on is true and from _to otherwise. The selected child
		/// gets the same name plus "Highlight".
		/// </summary>
		private void Change()
		{
			if (_on)
			{
				_selected.GetComponent<tk2dSprite>().SetSprite("scGui", _from + "Highlight");
				_normal.GetComponent<tk2dSprite>().SetSprite("scGui", _from);
			}
			else
			{
				_selected.GetComponent<tk2dSprite>().SetSprite("scGui", _to + "Highlight");
				_normal.GetComponent<tk2dSprite>().SetSprite("scGui", _to);
			}
		}

		/// <summary>
		/// _selected is null until Start runs, so this guard allows an earlier call; the flag is
		/// stored either way.
		/// </summary>
		public void Select(bool act = true)
		{
			if (_selected != null)
			{
				_selected.SetActive(act);
			}
			_isSelected = act;
		}

		public bool IsSelected()
		{
			return _isSelected;
		}
		
		public void ActOnMouseDown(Action act)
		{
			_onMouseDown = act;
		}
		
		public void ActOnMouseUp(Action act)
		{
			_onMouseUp = act;
		}

		public void OnMouseEnter()
		{
			Select();
		}

		public void OnMouseExit()
		{
			Select(false);
		}

		public void OnMouseDown()
		{
			if (_change != null)
			{
				_change();
			}
			
			if (_onMouseDown != null)
			{
				_onMouseDown();
			}
		}

		public void OnMouseUp()
		{
			if (_change != null)
			{
				_change();
			}

			// Flips only after the mouse-up swap, so down and up of one click show the same pair.
			// The first click shows _to, and the next click shows _from.
			_on = !_on;
			
			if (_onMouseUp != null)
			{
				_onMouseUp();
			}
		}

	}
}
