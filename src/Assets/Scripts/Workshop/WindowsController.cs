/*
 * Single static registry that creates the workshop's four windows, keeps them in a list and
 * toggles them from the keyboard. InitWindows creates each window once through CreateWindowType
 * and hands UpdateControll to FrameCreator.AddNormal. The lookup helpers find a window by the type
 * it reports from GetWindowType, so a window can be found only after its Init has recorded that
 * type. The public fields give callers direct access to each concrete window.
 */
using Assets.Scripts.Core.FrameManager;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Workshop.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
	public class WindowsController
	{
		public enum WindowTidE
		{
			ToolSelector,
			HelpWindow,
			Information,
			ContexMenu
		}

		public HelpWindow HelpWind;

		public ToolSelectorWindow ToolSelectorWindow;

		public InformationWindow InformationWindow;

		public ContexMenuWindow ContexMenuWindow;

		private List<WindowBase> _windowsList = new List<WindowBase>();

		private static readonly WindowsController _instance;

		public static WindowsController Instance
		{
			get
			{
				return WindowsController._instance;
			}
		}

		static WindowsController()
		{
			// The static constructor builds the only instance before any static member is first
			// used, so Instance is never null.
			WindowsController._instance = new WindowsController();
		}

		public static void InitWindows()
		{
			WindowsController.CreateWindowType(WindowsController.WindowTidE.HelpWindow);
			WindowsController.CreateWindowType(WindowsController.WindowTidE.ToolSelector);
			WindowsController.CreateWindowType(WindowsController.WindowTidE.Information);
			WindowsController.CreateWindowType(WindowsController.WindowTidE.ContexMenu);
			FrameCreator.AddNormal(new Action(WindowsController.UpdateControll));
		}

		public static void CreateWindowType(WindowsController.WindowTidE windowE)
		{
			Debug.Log("CreateWindowType:" + windowE);
			// A type already in the list is not created again, so a repeat call keeps the existing
			// window and its field unchanged.
			WindowBase windowBase = WindowsController._instance._windowsList.FirstOrDefault((WindowBase a) => a.GetWindowType() == windowE);
			if (windowBase == null)
			{
				switch (windowE)
				{
				case WindowsController.WindowTidE.ToolSelector:
					WindowsController._instance.ToolSelectorWindow = new ToolSelectorWindow();
					WindowsController._instance._windowsList.Add(WindowsController._instance.ToolSelectorWindow.Init(windowE));
					break;
				case WindowsController.WindowTidE.HelpWindow:
					WindowsController._instance.HelpWind = new HelpWindow();
					WindowsController._instance._windowsList.Add(WindowsController._instance.HelpWind.Init(windowE));
					break;
				case WindowsController.WindowTidE.Information:
					WindowsController._instance.InformationWindow = new InformationWindow();
					WindowsController._instance._windowsList.Add(WindowsController._instance.InformationWindow.Init(windowE));
					break;
				case WindowsController.WindowTidE.ContexMenu:
					WindowsController._instance.ContexMenuWindow = new ContexMenuWindow();
					WindowsController._instance._windowsList.Add(WindowsController._instance.ContexMenuWindow.Init(windowE));
					break;
				}
			}
		}

		public static void ShowContextMenu(Vector2 pos, WorkshopEditItem item)
		{
			if (item == null)
			{
				WindowsController._instance.ContexMenuWindow.HideOutWindow(null);
				return;
			}
			// The menu gets every item that is selected or hovered, not just the item passed in;
			// that item only decides between showing and hiding.
			WindowsController._instance.ContexMenuWindow.UpdateAndShow(pos, (from e in WorkshopController.GetItemsList()
			where e.GetData().IsSelected || e.GetData().IsHovered
			select e).ToList<WorkshopEditItem>());
		}

		public static void HideWindow(WindowsController.WindowTidE windowE, Action act = null)
		{
			// The window of this type must already exist, because the lookup returns null
			// otherwise and the next call needs an object.
			WindowBase windowByType = WindowsController.GetWindowByType(windowE);
			windowByType.HideOutWindow(act);
		}

		private static void UpdateControll()
		{
			bool keyDown = Input.GetKeyDown(KeyCode.F1);
			bool keyDown2 = Input.GetKeyDown(KeyCode.H);
			bool keyDown3 = Input.GetKeyDown(KeyCode.I);
			bool flag = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
			if (keyDown)
			{
				WindowsController.SwitchWindowVisible(WindowsController.WindowTidE.HelpWindow);
			}
			if (flag && keyDown2)
			{
				WindowsController.SwitchWindowVisible(WindowsController.WindowTidE.ToolSelector);
			}
			if (keyDown3)
			{
				WindowsController.SwitchWindowVisible(WindowsController.WindowTidE.Information);
			}
		}

		public static void DestructWindow(WindowsController.WindowTidE window)
		{
			WindowBase windowBase = WindowsController._instance._windowsList.FirstOrDefault((WindowBase a) => a.GetWindowType() == window);
			if (windowBase != null)
			{
				// Removed from the list before Destruct, so later lookups of this type no longer
				// find it and CreateWindowType could build it again.
				WindowsController._instance._windowsList.Remove(windowBase);
				windowBase.Destruct();
			}
		}

		private static WindowBase GetWindowByType(WindowsController.WindowTidE tid)
		{
			return WindowsController._instance._windowsList.FirstOrDefault((WindowBase a) => a.GetWindowType() == tid);
		}

		private static void SwitchWindowVisible(WindowsController.WindowTidE tid)
		{
			WindowBase windowByType = WindowsController.GetWindowByType(tid);
			if (windowByType != null)
			{
				// Keys pressed while a window is still fading are ignored, because only the
				// settled Showed and Hided phases toggle.
				if (windowByType.GetViewPhase() == WindowBase.ShowPhaseE.Showed)
				{
					windowByType.HideOutWindow(null);
				}
				else if (windowByType.GetViewPhase() == WindowBase.ShowPhaseE.Hided)
				{
					windowByType.ShowInWindow(null);
				}
			}
		}

		public static void DestroyAllWindows()
		{
			WindowsController._instance._windowsList.ForEach(delegate(WindowBase e)
			{
				e.Destruct();
			});
			// Each window is destructed first and the list is emptied afterwards, so the ForEach
			// never runs over a list being changed.
			WindowsController._instance._windowsList.Clear();
		}
	}
}
