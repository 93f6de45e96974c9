/*
 * Window system contracts. IWindowService opens and closes windows by id or instance, closes the
 * last one or a whole group, looks windows up by id, type or layer, and raises events for show,
 * hide and focus changes. Each IWindow exposes its state, layer and id, seven lifecycle events,
 * and two ways to wait for shown, hidden or focus: coroutine and callback. The IOnWindow
 * interfaces declare one method per lifecycle step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	public interface IOnWindowFocus
	{
		void OnWindowFocus();
	}

	public interface IOnWindowHidden
	{
		void OnWindowHidden();
	}

	public interface IOnWindowHide
	{
		void OnWindowHide();
	}

	public interface IOnWindowInitialized
	{
		void OnWindowInitialized(Window window);
	}

	public interface IOnWindowShow
	{
		void OnWindowShow();
	}

	public interface IOnWindowShown
	{
		void OnWindowShown();
	}

	public interface IOnWindowUnfocus
	{
		void OnWindowUnfocus();
	}

	public interface IWindow
	{
		event Action<IWindow> OnShowEvent;

		event Action<IWindow> OnShownEvent;

		event Action<IWindow> OnHideEvent;

		event Action<IWindow> OnHiddenEvent;

		event Action<IWindow> OnFocusEvent;

		event Action<IWindow> OnUnfocusEvent;

		event Action<IWindow> OnInitializeEvent;

		IWindow Open();

		IWindow Close();

		WindowState State
		{
			get;
		}

		WindowLayer Layer
		{
			get;
		}

		WindowID ID
		{
			get;
		}

		/// <summary>
		/// Returning IEnumerator lets a Unity coroutine yield on this wait.
		/// </summary>
		IEnumerator WaitForShown();

		IEnumerator WaitForHidden();

		IEnumerator WaitForFocus();

		void WaitForShown(Action callback);

		void WaitForHidden(Action callback);

		void WaitForFocus(Action callback);
	}

	public interface IWindowEventListener
	{
		void RegisterEvents(IWindow dispatcher);

		void UnregisterEvents();
	}

	public interface IWindowService
	{
		IWindow FocussedWindow
		{
			get;
		}

		RectTransform RectTransform
		{
			get;
		}

		Camera UICamera
		{
			get;
		}

		event Action<IWindow> OnShowWindowEvent;

		event Action<IWindow> OnHideWindowEvent;

		event Action<IWindow, IWindow> OnFocusWindowChangedEvent;

		IWindow Open(WindowID windowId);

		IWindow Close(WindowID windowId);

		IWindow CloseLast();

		IWindow Open(IWindow window);

		IWindow Close(IWindow window);

		void CloseGroup(WindowGroup group);

		PlatformID GetPlatformID();

		OrientationID GetOrientationID();

		IWindow GetWindow(WindowID windowId);

		/// <summary>
		/// WindowType here is a generic parameter constrained to a class implementing IWindow, not
		/// a separate type.
		/// </summary>
		WindowType GetWindow<WindowType>(WindowID windowId) where WindowType : class, IWindow;

		WindowType GetWindow<WindowType>() where WindowType : class, IWindow;

		/// <summary>
		/// A parameter of a class type can only default to null, so windowLayer is optional here.
		/// </summary>
		List<T> GetWindowsOfType<T>(WindowLayer windowLayer = null) where T : class, IWindow;
	}

	public enum InteractibleWhen
	{
		Focussed,
		Shown,
		Always
	}

	public enum LayerHistoryMode
	{
		Normal,
		IgnoreInLayer,
		Ignore
	}

	public enum WindowSearchScope
	{
		None,
		InChildren,
		InScene
	}

	/// <summary>
	/// The public values match the internal ones (Hidden -2, Initial 0, Shown 2), so a cast between
	/// the two enums keeps its meaning for these states.
	/// </summary>
	public enum WindowState
	{
		Hidden = -2,
		Initial = 0,
		Shown = 2
	}

	public enum WindowStateInternal
	{
		Hidden = -2,
		/// <summary>
		/// This value is implicitly -1. Showing follows as 1, Shown as 2 and Focussed as 3, so the
		/// values rise in order from Hidden to Focussed.
		/// </summary>
		Hiding,
		Initial = 0,
		Showing,
		Shown,
		Focussed
	}
}
