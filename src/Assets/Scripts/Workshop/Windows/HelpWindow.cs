using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	/// <summary>
	/// The editor's key reference, shown and hidden with F1. It starts hidden.
	/// </summary>
	public class HelpWindow : WindowBase
	{
		private const string HelpText =
			"F1 - show/hide this help\n" +
			"Ctrl+H - show/hide the tools\n" +
			"I - show/hide the level information\n" +
			"Left mouse - pick and drag an item\n" +
			"Ctrl+left mouse - select items, or draw a selection box\n" +
			"Ctrl+Shift+left mouse - draw a deselection box\n" +
			"Right mouse - item menu: flip, depth\n" +
			"Middle mouse - place the last item again\n" +
			"Delete, Backspace - remove the selected items";

		private UILabel _text;

		public WindowBase Init(WindowsController.WindowTidE windowtid)
		{
			UIPanel model = NGUITools.AddChild(
				WorkshopController.Instance.UiRoot.gameObject, Resources.Load<GameObject>("Workshop/HelpWindow")).GetComponent<UIPanel>();

			base.Init(model, windowtid);

			this._text = GOManager.GetChildByName(this.DragContent.gameObject, "Text").GetComponent<UILabel>();
			this._text.text = HelpText;
			return this;
		}

		public override void Destruct()
		{
			this._text = null;
			base.Destruct();
		}
	}
}
