using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	/// <summary>
	/// A group of buttons inside a window. The panel registers itself with its window, which
	/// destructs it with the window.
	/// </summary>
	public class PanelBase
	{
		private List<ButtonBase> _buttonsList = new List<ButtonBase>();

		protected WindowBase Window;

		public GameObject Clip;

		public PanelBase(GameObject clip, WindowBase window)
		{
			this.Clip = clip;
			this.Window = window;
			if (window != null)
			{
				window.AddPanel(this);
			}
		}

		public ButtonBase AddButton(UIButton button, Action act)
		{
			if (button == null)
			{
				return null;
			}
			ButtonBase buttonBase = new ButtonBase();
			buttonBase.Init(button, act);
			this._buttonsList.Add(buttonBase);
			return buttonBase;
		}

		public virtual void ShowPanel()
		{
			if (this.Clip != null)
			{
				this.Clip.SetActive(true);
			}
		}

		public void HidePanel()
		{
			if (this.Clip != null)
			{
				this.Clip.SetActive(false);
			}
		}

		public virtual void Destruct()
		{
			this._buttonsList.ForEach(delegate(ButtonBase e)
			{
				e.Destruct();
			});
			this._buttonsList.Clear();
			this.Clip = null;
			this.Window = null;
		}
	}
}
