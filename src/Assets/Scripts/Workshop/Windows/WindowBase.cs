/*
 * Base for workshop windows that fade a UIPanel clip in and out and own the panels and buttons
 * added to them. Init binds the clip and its DragContent sprite and applies the starting Hided
 * phase. The four show and hide calls go through SetPhase, which records the phase and a one-shot
 * callback; UpdatePhase then steps the clip's alpha and queues itself again on the task executor
 * until the fade ends. Destruct tears down every owned panel and button before destroying the clip
 * object.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.TaskManager;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
	public class WindowBase
	{
		public enum ShowPhaseE
		{
			ShowIn,
			HideOut,
			Showed,
			Hided
		}

		private List<PanelBase> _panelsList = new List<PanelBase>();

		private List<ButtonBase> _buttonsList = new List<ButtonBase>();

		private bool _isInit;

		private TaskExecutor _taskExecutor = new TaskExecutor();

		/// <summary>
		/// Windows start hidden; the UpdatePhase call in Init turns this into alpha 0.
		/// </summary>
		private WindowBase.ShowPhaseE _currPhase = WindowBase.ShowPhaseE.Hided;

		protected bool IsLocked;

		protected UIPanel Clip;

		protected UIAnchor Anchor;

		protected UISprite DragContent;

		private WindowsController.WindowTidE _windowtid;

		/// <summary>
		/// One-shot callback for the current phase; a newer SetPhase replaces a callback that has
		/// not fired yet.
		/// </summary>
		private Action _phaseAction;

		public WindowBase()
		{
		}

		public virtual void Init(UIPanel clip, WindowsController.WindowTidE windowtid)
		{
			// Without a clip the window stays uninitialised and none of the references below are
			// set.
			if (clip == null)
			{
				this._isInit = false;
				return;
			}
			this._windowtid = windowtid;
			this.Clip = clip;
			this.DragContent = GOManager.GetChildByName(this.Clip.gameObject, "DragContent").GetComponent<UISprite>();
			this.IsLocked = false;
			this._isInit = true;
			this.Anchor = this.Clip.GetComponent<UIAnchor>();
			this.UpdatePhase();
		}

		public virtual void ShowInWindow(Action onShow = null)
		{
			this.SetPhase(WindowBase.ShowPhaseE.ShowIn, onShow, false);
		}

		public virtual void HideOutWindow(Action onShow)
		{
			this.SetPhase(WindowBase.ShowPhaseE.HideOut, onShow, false);
		}

		public virtual void ShowWindow(Action onShow)
		{
			this.SetPhase(WindowBase.ShowPhaseE.Showed, onShow, true);
		}

		public virtual void HideWindow(Action onShow)
		{
			this.SetPhase(WindowBase.ShowPhaseE.Hided, onShow, true);
		}

		public WindowBase.ShowPhaseE GetViewPhase()
		{
			return this._currPhase;
		}

		private void SetPhase(WindowBase.ShowPhaseE phase, Action act, bool instant = false)
		{
			this._currPhase = phase;
			this._phaseAction = act;
			// ShowIn and HideOut animate, so their first step is queued instead of run now; Showed
			// and Hided jump straight to their final alpha.
			if (!instant)
			{
				this._taskExecutor.AddInstantTask(new TaskAction(new Action(this.UpdatePhase)), false);
			}
			else
			{
				this.UpdatePhase();
			}
		}

		private void UpdatePhase()
		{
			if (this.Clip == null)
			{
				return;
			}
			// Each step moves alpha by 0.1, so a fade from 0 to 1 takes about ten queued steps.
			// The callback runs before the phase becomes Showed or Hided, so inside it
			// GetViewPhase still reports ShowIn or HideOut.
			if (this._currPhase == WindowBase.ShowPhaseE.ShowIn && this.Clip.alpha < 1f)
			{
				this.Clip.alpha += 0.1f;
				if (this.Clip.alpha >= 1f)
				{
					this.InvokePhaseAction();
					this._currPhase = WindowBase.ShowPhaseE.Showed;
				}
				else
				{
					this._taskExecutor.AddInstantTask(new TaskAction(new Action(this.UpdatePhase)), false);
				}
			}
			else if (this._currPhase == WindowBase.ShowPhaseE.HideOut && this.Clip.alpha > 0f)
			{
				this.Clip.alpha -= 0.1f;
				if (this.Clip.alpha <= 0f)
				{
					this.InvokePhaseAction();
					this._currPhase = WindowBase.ShowPhaseE.Hided;
				}
				else
				{
					this._taskExecutor.AddInstantTask(new TaskAction(new Action(this.UpdatePhase)), false);
				}
			}
			else if (this._currPhase == WindowBase.ShowPhaseE.ShowIn)
			{
				this.InvokePhaseAction();
				this._currPhase = WindowBase.ShowPhaseE.Showed;
			}
			else if (this._currPhase == WindowBase.ShowPhaseE.HideOut)
			{
				this.InvokePhaseAction();
				this._currPhase = WindowBase.ShowPhaseE.Hided;
			}
			else if (this._currPhase == WindowBase.ShowPhaseE.Showed)
			{
				this.Clip.alpha = 1f;
				this.InvokePhaseAction();
			}
			else if (this._currPhase == WindowBase.ShowPhaseE.Hided)
			{
				this.Clip.alpha = 0f;
				this.InvokePhaseAction();
			}
		}

		private void InvokePhaseAction()
		{
			// Cleared after the call, so a callback fires once even if UpdatePhase runs again in
			// the same phase.
			if (this._phaseAction != null)
			{
				this._phaseAction();
				this._phaseAction = null;
			}
		}

		public virtual void AddPanel(PanelBase panel)
		{
			if (panel == null)
			{
				return;
			}
			this._panelsList.Add(panel);
		}

		public void SetPosition(Vector3 position)
		{
			this.DragContent.transform.localPosition = position;
		}

		public WindowsController.WindowTidE GetWindowType()
		{
			return this._windowtid;
		}

		public virtual ButtonBase AddButton(UIButton buttonBase, Action act)
		{
			if (buttonBase == null)
			{
				return null;
			}
			ButtonBase buttonBase2 = new ButtonBase();
			buttonBase2.Init(buttonBase, act);
			this._buttonsList.Add(buttonBase2);
			return buttonBase2;
		}

		public virtual void Destruct()
		{
			this._panelsList.ForEach(delegate(PanelBase e)
			{
				e.Destruct();
			});
			this._buttonsList.ForEach(delegate(ButtonBase e)
			{
				e.Destruct();
			});
			this._panelsList.Clear();
			this._buttonsList.Clear();
			if (this.Clip != null)
			{
				UnityEngine.Object.Destroy(this.Clip.gameObject);
			}
			// Clip is nulled so that a fade step still queued on the executor returns early
			// instead of touching the destroyed panel.
			this.Clip = null;
			this._isInit = false;
		}
	}
}
