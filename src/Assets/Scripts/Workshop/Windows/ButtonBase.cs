using System;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	/// <summary>
	/// Binds an NGUI button's click to an action. NGUI sends the OnClick message to the button's
	/// object; the ButtonReciever on that object passes it here.
	/// </summary>
	public class ButtonBase
	{
		private UIButton _button;

		private ButtonReciever _reciever;

		private Action _clickAction;

		public ButtonBase()
		{
		}

		public void Init(UIButton button, Action act)
		{
			if (button == null)
			{
				return;
			}
			this._button = button;
			this._clickAction = act;
			this._reciever = button.gameObject.GetComponent<ButtonReciever>();
			if (this._reciever == null)
			{
				this._reciever = button.gameObject.AddComponent<ButtonReciever>();
			}
			this._reciever.SetAction(new Action(this.OnClick));
		}

		public UIButton GetButtonComp()
		{
			return this._button;
		}

		private void OnClick()
		{
			if (this._button == null || !this._button.isEnabled)
			{
				return;
			}
			if (this._clickAction != null)
			{
				this._clickAction();
			}
		}

		public void Destruct()
		{
			if (this._reciever != null)
			{
				this._reciever.SetAction(null);
			}
			this._reciever = null;
			this._button = null;
			this._clickAction = null;
		}
	}
}
