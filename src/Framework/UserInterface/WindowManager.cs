using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// The window service of a scene: holds the windows among its children and opens, closes and
	/// focuses them. Open windows stack by layer order, then by the order they opened in; the top
	/// one that can have focus is focussed. By the layer's history mode, opening a Normal window
	/// hides the others of its layer and closing it brings back the last one of its layer in
	/// history; IgnoreInLayer windows stack in their layer and go into history; Ignore windows stay
	/// out of history. Windows active in the scene open at Start.
	/// </summary>
	public class WindowManager : MonoBehaviour, IWindowService
	{
		[SerializeField] private Camera uiCamera;

		private List<Window> windows = new List<Window>();
		private readonly List<Window> openWindows = new List<Window>();
		private readonly WindowHistory history = new WindowHistory();
		private Window focussedWindow;

		public event Action<IWindow> OnShowWindowEvent;
		public event Action<IWindow> OnHideWindowEvent;
		public event Action<IWindow, IWindow> OnFocusWindowChangedEvent;

		public IWindow FocussedWindow
		{
			get
			{
				return focussedWindow;
			}
		}

		public RectTransform RectTransform
		{
			get
			{
				return transform as RectTransform;
			}
		}

		public Camera UICamera
		{
			get
			{
				return uiCamera;
			}
		}

		/// <summary>
		/// In the order they opened; the stacking order is by layer first.
		/// </summary>
		public IEnumerable<Window> OpenWindows
		{
			get
			{
				return openWindows;
			}
		}

		protected virtual void Awake()
		{
			windows = CullWindows(GetComponentsInChildren<Window>(true));
			Service<IWindowService>.Register(this, true);

			foreach (Window window in windows)
			{
				window.Initialize();
				window.DispatchOnWindowInitializedEvent();
			}
		}

		protected virtual void Start()
		{
			foreach (Window window in windows.Where(window => window != null && window.gameObject.activeInHierarchy).ToList())
			{
				Open(window);
			}
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(Service<IWindowService>.Instance, this))
			{
				Service<IWindowService>.Unregister();
			}
		}

		/// <summary>
		/// Chooses the windows this manager keeps; the base keeps all.
		/// </summary>
		protected virtual List<Window> CullWindows(Window[] windows)
		{
			return new List<Window>(windows);
		}

		public virtual PlatformID GetPlatformID()
		{
			return PlatformID.Generic;
		}

		public virtual OrientationID GetOrientationID()
		{
			return OrientationID.Generic;
		}

		public IWindow Open(WindowID windowId)
		{
			IWindow window = GetWindow(windowId);
			if (window == null)
			{
				Debug.LogError("No window " + windowId);
				return null;
			}

			return Open(window);
		}

		public IWindow Close(WindowID windowId)
		{
			IWindow window = GetWindow(windowId);
			return window == null ? null : Close(window);
		}

		/// <summary>
		/// Opening an open window hides and shows it again (so it reloads), on top of its layer.
		/// </summary>
		public IWindow Open(IWindow window)
		{
			Window target = window as Window;
			if (target == null)
			{
				return null;
			}

			if (target.HistoryMode != LayerHistoryMode.Ignore)
			{
				history.Push(target);
			}

			if (openWindows.Remove(target))
			{
				target.Hide(true);
				if (focussedWindow == target)
				{
					focussedWindow = null;
				}

				ShowWindow(target);
			}
			else
			{
				if (target.HistoryMode == LayerHistoryMode.Normal)
				{
					foreach (Window other in openWindows.Where(other => other.Layer == target.Layer).ToList())
					{
						HideWindow(other);
					}
				}

				ShowWindow(target);
			}

			UpdateFocus();
			return target;
		}

		public IWindow Close(IWindow window)
		{
			Window target = window as Window;
			if (target == null)
			{
				return null;
			}

			history.RemoveLast(target);
			if (!openWindows.Contains(target))
			{
				return target;
			}

			HideWindow(target);
			if (target.HistoryMode == LayerHistoryMode.Normal && !openWindows.Any(other => other.Layer == target.Layer))
			{
				Window previous = history.AsList().LastOrDefault(entry => entry != null && entry.Layer == target.Layer && !openWindows.Contains(entry));
				if (previous != null)
				{
					ShowWindow(previous);
				}
			}

			UpdateFocus();
			return target;
		}

		/// <summary>
		/// Closes the window opened last among those in history.
		/// </summary>
		public IWindow CloseLast()
		{
			Window last = history.Peek();
			return last == null ? null : Close(last);
		}

		/// <summary>
		/// Closes every window of the group; a closed Normal window brings back the last window of
		/// its layer opened before the group.
		/// </summary>
		public void CloseGroup(WindowGroup group)
		{
			if (group == null)
			{
				return;
			}

			List<Window> members = history.PeekGroup(group);
			members.AddRange(openWindows.Where(window => window.Group == group && !members.Contains(window)));
			foreach (Window member in members)
			{
				while (history.AsList().Contains(member))
				{
					history.RemoveLast(member);
				}
			}

			foreach (Window member in members)
			{
				Close(member);
			}
		}

		public IWindow GetWindow(WindowID windowId)
		{
			if (windowId == null)
			{
				return null;
			}

			return windows.FirstOrDefault(window => window != null && window.ID == windowId);
		}

		public WindowType GetWindow<WindowType>(WindowID windowId) where WindowType : class, IWindow
		{
			return GetWindow(windowId) as WindowType;
		}

		public WindowType GetWindow<WindowType>() where WindowType : class, IWindow
		{
			return windows.Where(window => window != null).OfType<WindowType>().FirstOrDefault();
		}

		public List<T> GetWindowsOfType<T>(WindowLayer windowLayer = null) where T : class, IWindow
		{
			return windows.Where(window => window != null && (windowLayer == null || window.Layer == windowLayer)).OfType<T>().ToList();
		}

		private void ShowWindow(Window window)
		{
			openWindows.Add(window);
			window.Show();
			if (OnShowWindowEvent != null)
			{
				OnShowWindowEvent(window);
			}
		}

		private void HideWindow(Window window)
		{
			openWindows.Remove(window);
			window.Hide();
			if (OnHideWindowEvent != null)
			{
				OnHideWindowEvent(window);
			}
		}

		/// <summary>
		/// Focus goes to the top open window that can have focus: highest layer, then the one
		/// opened last.
		/// </summary>
		private void UpdateFocus()
		{
			Window top = openWindows.OrderBy(window => window, Comparer<Window>.Default).LastOrDefault(window => window.CanHaveFocus);
			if (top == focussedWindow)
			{
				return;
			}

			Window previous = focussedWindow;
			focussedWindow = top;
			if (previous != null)
			{
				previous.Unfocus();
			}

			if (top != null)
			{
				top.Focus();
			}

			if (OnFocusWindowChangedEvent != null)
			{
				OnFocusWindowChangedEvent(previous, top);
			}
		}
	}
}
