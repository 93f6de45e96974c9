/*
 * Drives one UI window through show, hide, focus and unfocus. Each step raises a C# event and
 * calls child components that implement the matching IOnWindow interface. Show activates the
 * object and its parents, raises the show event, optionally runs the WidgetAnimationController and
 * then marks the window shown. Hide runs the reverse and deactivates the object last.
 * windowStateInternal guards repeated Show and Hide calls and is what the WaitFor methods watch,
 * while state is the public view. Initialize should run first, since it caches the animation
 * controller, sorts the canvas by layer and registers child listeners; Open and Close route
 * through the window service instead.
 */
using Pelsara.Framework.Core.Validation;
using Pelsara.Framework.Enums;
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.Serialization;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// Sorts windows by layer; a window without a layer sorts after any window that has one.
	/// </summary>
	public class Window : MonoBehaviour, IWindow, IComparable<Window>
	{
		public event Action<IWindow> OnShowEvent;
		public event Action<IWindow> OnShownEvent;
		public event Action<IWindow> OnHideEvent;
		public event Action<IWindow> OnHiddenEvent;
		public event Action<IWindow> OnFocusEvent;
		public event Action<IWindow> OnUnfocusEvent;
		public event Action<IWindow> OnInitializeEvent;
		/// <summary>
		/// One-shot callbacks queued by the WaitForShown, WaitForHidden and WaitForFocus overloads
		/// that take an Action; each matching dispatcher invokes its own and then clears it.
		/// </summary>
		private event Action OnNextShownEvent; 
		private event Action OnNextHiddenEvent;
		private event Action OnNextFocusEvent;
		
		[SerializeField] protected ValidationMessages validationMessages;
		
		[SerializeField, FormerlySerializedAs("canHaveFocus")] private bool canHaveFocus = true;
		[SerializeField]
		[WindowIDEditorOptions(CanShowAsReference = false)]
		private WindowID id;
		[SerializeField]
		[EnumEditorOptions(ShowFindReferencesButton = false, ShowAddButton = false)]
		private WindowLayer layer;
		[SerializeField]
		[EnumEditorOptions(ShowFindReferencesButton = false, ShowAddButton = false)]
		private WindowGroup group;
		
		[SerializeField] private OrientationID orientationID;
		[SerializeField] private PlatformID platformID;

		/// <summary>
		/// Finer lifecycle stage (Showing, Shown, Focussed, Hiding, Hidden) that guards Show and
		/// Hide and drives the waiters; this class only ever sets state to Shown or Hidden.
		/// </summary>
		private WindowStateInternal windowStateInternal;
		private WindowState state;
		
		private WidgetAnimationController animationController;
		
		protected ServiceReference<IWindowService> windowService;
		
		[SerializeField, Tooltip("True if you create new children who implement interface events")] private bool dynamicChildContent;

		/// <summary>
		/// Passed as the include-inactive flag to both child searches in
		/// LoadInterfaceImplementations.
		/// </summary>
		[SerializeField] private bool dispatchInterfaceMethodsToInactiveObjects = true;
		/// <summary>
		/// Picks the child search limited by the Window type over a plain GetComponentsInChildren.
		/// </summary>
		[SerializeField] private bool supportNestedWindows = true;
		[SerializeField] private bool advancedOptionsToggle;
		
		/// <summary>
		/// Cached child implementations per event; null means not loaded yet, and the matching
		/// dispatcher loads the list on first use.
		/// </summary>
		private IOnWindowInitialized[] onInitializeInterfaceImplementation;
		private IOnWindowShow[] onShowInterfaceImplementation;
		private IOnWindowShown[] onShownInterfaceImplementation;
		private IOnWindowHide[] onHideInterfaceImplementation;
		private IOnWindowHidden[] onHiddenInterfaceImplementation;
		private IOnWindowFocus[] onFocusInterfaceImplementation;
		private IOnWindowUnfocus[] onUnfocusInterfaceImplementation;

		public WindowID ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public WindowLayer Layer
		{
			get
			{
				return layer;
			}
		}

		public WindowGroup Group
		{
			get
			{
				return group;
			}
		}

		public bool CanHaveFocus
		{
			get
			{
				return canHaveFocus;
			}
		}

		public OrientationID OrientationID
		{
			get
			{
				return orientationID;
			}
		}

		public PlatformID PlatformID
		{
			get
			{
				return platformID;
			}
		}
		
		public WindowState State
		{
			get
			{
				return state;
			}
		}

		//Depending on window layer please set the history mode
		public virtual LayerHistoryMode HistoryMode
		{
			get
			{
				// A window with no layer reports Ignore as its history mode.
				if (layer == null)
				{
					return LayerHistoryMode.Ignore;
				}
				
				return layer.HistoryMode;
			}
		}

		/// <summary>
		/// Call after the parent window has been activated because children windows may have already been activated
		/// </summary>
		public void Initialize()
		{
			// With dynamicChildContent set, interface implementations are not cached here; interface
			// lookups then happen on every dispatch.
			if (!dynamicChildContent)
			{
				onInitializeInterfaceImplementation = LoadInterfaceImplementations<IOnWindowInitialized>();
				onShowInterfaceImplementation = LoadInterfaceImplementations<IOnWindowShow>();
				onShownInterfaceImplementation = LoadInterfaceImplementations<IOnWindowShown>();
				onHideInterfaceImplementation = LoadInterfaceImplementations<IOnWindowHide>();
				onHiddenInterfaceImplementation = LoadInterfaceImplementations<IOnWindowHidden>();
				onFocusInterfaceImplementation = LoadInterfaceImplementations<IOnWindowFocus>();
				onUnfocusInterfaceImplementation = LoadInterfaceImplementations<IOnWindowUnfocus>();	
			}
			
			// May be null; Show and Hide then skip animation and finish synchronously.
			animationController = GetComponent<WidgetAnimationController>();
			
			SetCanvasSortOrder();
			// The search includes inactive children, so listeners under disabled objects still
			// receive RegisterEvents.
			RegisterListeners();
		}
		
		/// <summary>
		/// Call this if you have added new components which implement interface events
		/// </summary>
		public void ReloadInterfaceImplementations()
		{
			// Nulling the caches makes each dispatcher reload its own list on its next call
			// instead of reloading all of them now.
			onInitializeInterfaceImplementation = null;
			onShowInterfaceImplementation = null;
			onShownInterfaceImplementation = null;
			onHideInterfaceImplementation = null;
			onHiddenInterfaceImplementation = null;
			onFocusInterfaceImplementation = null;
			onUnfocusInterfaceImplementation = null;
		}
		
		private void SetCanvasSortOrder()
		{
			if (layer != null)
			{
				Canvas myCanvas = GetComponent<Canvas>();
				if (myCanvas != null)
				{
					// Overriding inherited sorting lets the layer's Order set this canvas's draw
					// order.
					myCanvas.overrideSorting = true;
					myCanvas.sortingOrder = layer.Order;
				}
			}
		}

		private void RegisterListeners()
		{
			IWindowEventListener[] eventListeners = GetComponentsInChildren<IWindowEventListener>(true);
			foreach (IWindowEventListener eventListener in eventListeners)
			{
				eventListener.RegisterEvents(this);
			}
		}

		public void Show(Action callback = null)
		{
			// Returns early when the internal state is at or beyond Shown in the enum's order, so
			// a repeated Show does nothing.
			if (windowStateInternal >= WindowStateInternal.Shown)
			{
				return;	
			}

			windowStateInternal = WindowStateInternal.Showing;
			
			// ShowSelf can be overridden to delay its callback, and the rest of the show sequence
			// waits until it runs.
			ShowSelf(() =>
			{
				AfterShowSelf(callback);
			});
		}

		private void AfterShowSelf(Action callback)
		{
			DispatchOnShowEvent();
			
			if (animationController != null)
			{
				// WaitForCompletion decides whether the caller's callback waits for the animation;
				// without it the callback runs at once, before the state becomes Shown, and the
				// animation end still completes the show.
				if (animationController.WaitForCompletion)
				{
					animationController.Show(() => ShowAnimationCallback(callback));
				}
				else
				{
					animationController.Show(() => ShowAnimationCallback(null));
					if (callback != null) callback();
				}
			}
			else
			{
				ShowAnimationCallback(callback);
			}
		}
		
		protected virtual void ShowSelf(Action callback)
		{
			//Activate all parents to ensure this window is now active
			gameObject.SetActive(true);
			// Walks up to the root so that an inactive ancestor does not leave this window
			// inactive in the hierarchy.
			for (Transform walker = transform.parent; walker != null; walker = walker.parent)
			{
				walker.gameObject.SetActive(true);
			}
			
			callback();
		}

		private void ShowAnimationCallback(Action callback)
		{
			// State is set before the events so listeners and waiters already see Shown.
			windowStateInternal = WindowStateInternal.Shown;
			state = WindowState.Shown;
			
			DispatchOnShownEvent();
			// Queued one-shot callbacks run after the regular shown listeners.
			DispatchOnNextShownEvent();
			
			if (callback != null) callback();
		}

		public void Focus(Action callback = null)
		{
			// There is no state guard, so Focus runs every time it is called, and it forces the
			// public state to Shown.
			state = WindowState.Shown;
			windowStateInternal = WindowStateInternal.Focussed;
			
			FocusSelf();
			DispatchOnFocusEvent();
			
			DispatchOnNextFocusEvent();

			if (callback != null) callback();
		}

		protected virtual void FocusSelf()
		{

		}

		[ContextMenu("Unfocus")]
		public void Unfocus(Action callback = null)
		{
			// Unfocus changes neither state field, so the internal state stays Focussed until
			// another transition.
			UnfocusSelf();
			DispatchOnUnfocusEvent();

			if (callback != null) callback();
		}
		
		protected virtual void UnfocusSelf()
		{
			
		}

		[ContextMenu("Hide")]
		public void Hide(bool instant = false, Action callback = null)
		{
			// Returns early when the internal state is at or below Hiding in the enum's order.
			if (windowStateInternal <= WindowStateInternal.Hiding)
			{
				return;	
			}
			
			windowStateInternal = WindowStateInternal.Hiding;
			
			DispatchOnHideEvent();
			
			if (animationController != null)
			{
				// As in AfterShowSelf, without WaitForCompletion the caller's callback fires when
				// the hide animation starts; instant is passed through to the controller.
				if (animationController.WaitForCompletion)
				{
					animationController.Hide(instant, () => HideAnimationCallback(callback));
				}
				else
				{
					animationController.Hide(instant, () => HideAnimationCallback(null));
					if (callback != null) callback();
				}
			}
			else
			{
				HideAnimationCallback(callback);
			}
		}

		private void HideAnimationCallback(Action callback)
		{
			// The hidden events fire while the object is still active; HideSelf then deactivates
			// it and calls the callback last.
			state = WindowState.Hidden;
			windowStateInternal = WindowStateInternal.Hidden;
			
			DispatchOnHiddenEvent();
			DispatchOnNextHiddenEvent();

			HideSelf(callback);
		}

		protected virtual void HideSelf(Action callback)
		{
			gameObject.SetActive(false);

			if (callback != null) callback();
		}

		public virtual void DispatchOnWindowInitializedEvent()
		{
			if (OnInitializeEvent != null)
			{
				OnInitializeEvent(this);
			}

			// Every dispatcher follows this pattern: the C# event first, then the interface
			// implementations, which are loaded once or re-queried on each call when
			// dynamicChildContent is set.
			if (onInitializeInterfaceImplementation == null || dynamicChildContent)
			{
				onInitializeInterfaceImplementation = LoadInterfaceImplementations<IOnWindowInitialized>();
			}
			
			foreach (IOnWindowInitialized onInitializedInterface in onInitializeInterfaceImplementation)
			{
				onInitializedInterface.OnWindowInitialized(this);
			}
		}

		protected virtual void DispatchOnShowEvent()
		{
			if (OnShowEvent != null)
			{
				OnShowEvent(this);
			}
			
			if (onShowInterfaceImplementation == null || dynamicChildContent)
			{
				onShowInterfaceImplementation = LoadInterfaceImplementations<IOnWindowShow>();
			}
			
			foreach (IOnWindowShow onShow in onShowInterfaceImplementation)
			{
				onShow.OnWindowShow();
			}
		}

		protected virtual void DispatchOnShownEvent()
		{
			if (OnShownEvent != null)
			{
				OnShownEvent(this);
			}

			if (onShownInterfaceImplementation == null || dynamicChildContent)
			{
				onShownInterfaceImplementation = LoadInterfaceImplementations<IOnWindowShown>();
			}
			
			foreach (IOnWindowShown onShown in onShownInterfaceImplementation)
			{
				onShown.OnWindowShown();
			}
		}

		protected virtual void DispatchOnNextShownEvent()
		{
			if (OnNextShownEvent != null)
			{
				OnNextShownEvent();
			}

			// Cleared after invoking so that each queued callback runs only once.
			OnNextShownEvent = null;
		}

		protected virtual void DispatchOnHideEvent()
		{
			if (OnHideEvent != null)
			{
				OnHideEvent(this);
			}
			
			if (onHideInterfaceImplementation == null || dynamicChildContent)
			{
				onHideInterfaceImplementation = LoadInterfaceImplementations<IOnWindowHide>();
			}
			
			foreach (IOnWindowHide onHide in onHideInterfaceImplementation)
			{
				onHide.OnWindowHide();
			}
		}

		protected virtual void DispatchOnHiddenEvent()
		{
			if (OnHiddenEvent != null)
			{
				OnHiddenEvent(this);
			}
			
			if (onHiddenInterfaceImplementation == null || dynamicChildContent)
			{
				onHiddenInterfaceImplementation = LoadInterfaceImplementations<IOnWindowHidden>();
			}
			
			foreach (IOnWindowHidden onHidden in onHiddenInterfaceImplementation)
			{
				onHidden.OnWindowHidden();
			}
		}

		protected virtual void DispatchOnNextHiddenEvent()
		{
			if (OnNextHiddenEvent != null)
			{
				OnNextHiddenEvent();
			}

			OnNextHiddenEvent = null;
		}

		protected virtual void DispatchOnFocusEvent()
		{
			if (OnFocusEvent != null)
			{
				OnFocusEvent(this);
			}
			
			if (onFocusInterfaceImplementation == null || dynamicChildContent)
			{
				onFocusInterfaceImplementation = LoadInterfaceImplementations<IOnWindowFocus>();
			}

			foreach (IOnWindowFocus onFocus in onFocusInterfaceImplementation)
			{
				onFocus.OnWindowFocus();
			}
		}
		
		protected virtual void DispatchOnNextFocusEvent()
		{
			if (OnNextFocusEvent != null)
			{
				OnNextFocusEvent();
			}
			
			OnNextFocusEvent = null;
		}

		protected virtual void DispatchOnUnfocusEvent()
		{
			if (OnUnfocusEvent != null)
			{
				OnUnfocusEvent(this);
			}
			
			if (onUnfocusInterfaceImplementation == null || dynamicChildContent)
			{
				onUnfocusInterfaceImplementation = LoadInterfaceImplementations<IOnWindowUnfocus>();
			}
			
			foreach (IOnWindowUnfocus onUnfocus in onUnfocusInterfaceImplementation)
			{
				onUnfocus.OnWindowUnfocus();
			}
		}

		public T[] LoadInterfaceImplementations<T>()
		{
			T[] interfaces;
			// A plain GetComponentsInChildren returns an empty array when nothing matches, and the
			// dispatchers then loop zero times.
			if (supportNestedWindows)
			{
				interfaces = this.GetComponentsInChildrenWithLimit<T, Window>(dispatchInterfaceMethodsToInactiveObjects);
			}
			else
			{
				interfaces = GetComponentsInChildren<T>(dispatchInterfaceMethodsToInactiveObjects);
			}
			return interfaces;
		}

		/// <summary>
		/// In the editor, forces the layer to the WindowID's default layer with a validation
		/// message, and fills a missing orientation or platform with Generic.
		/// </summary>
		protected virtual void OnValidate()
		{
			if (id != null && id.DefaultWindowLayer != null)
			{
				if (layer != id.DefaultWindowLayer)
				{
					layer = id.DefaultWindowLayer;
					validationMessages += "Automatically set layer to WindowID default layer " + layer;
				}
			}

			if (orientationID == null)
			{
				orientationID = Framework.UserInterface.OrientationID.Generic;
			}
			
			if (platformID == null)
			{
				platformID = Framework.UserInterface.PlatformID.Generic;
			}
		}
		
		public IWindow Open()
		{
			// If the service is not ready, the open is deferred until it is; the window is
			// returned at once either way, so the caller cannot assume it is open yet.
			if (!windowService.IsReady)
			{
				windowService.WaitForInstance(instance => instance.Open(this));
			}
			else
			{
				windowService.Reference.Open(this);
			}

			return this;
		}

		public IWindow Close()
		{
			if (!windowService.IsReady)
			{
				windowService.WaitForInstance(instance => instance.Close(this));
			}
			else
			{
				windowService.Reference.Close(this);
			}

			return this;
		}

		public IEnumerator WaitForShown()
		{
			return WaitForState(WindowStateInternal.Shown);
		}

		public IEnumerator WaitForHidden()
		{
			return WaitForState(WindowStateInternal.Hidden);
		}
		
		public IEnumerator WaitForFocus()
		{
			return WaitForState(WindowStateInternal.Focussed);
		}

		/// <summary>
		/// Polls once per frame; the wait never ends if the state never matches, and a state
		/// entered and left between two frames is missed.
		/// </summary>
		private IEnumerator WaitForState(WindowStateInternal state)
		{
			while (windowStateInternal != state)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Runs the callback immediately only when the internal state is exactly Shown; a Focussed
		/// window is not Shown internally, so the callback waits for the next show.
		/// </summary>
		public void WaitForShown(Action callback)
		{
			if (windowStateInternal == WindowStateInternal.Shown)
			{
				callback();
			}
			else
			{
				OnNextShownEvent += callback;
			}
		}

		public void WaitForHidden(Action callback)
		{
			if (windowStateInternal == WindowStateInternal.Hidden)
			{
				callback();
			}
			else
			{
				OnNextHiddenEvent += callback;
			}
		}

		public void WaitForFocus(Action callback)
		{
			if (windowStateInternal == WindowStateInternal.Focussed)
			{
				callback();
			}
			else
			{
				OnNextFocusEvent += callback;
			}
		}

		/// <summary>
		/// Example: if A has a layer and B has none, A.CompareTo(B) returns -1 and A sorts first;
		/// two windows without layers compare equal.
		/// </summary>
		int IComparable<Window>.CompareTo(Window other)
		{
			if (layer == null && other.layer == null)
			{
				return 0;
			}
			
			if (layer == null)
			{
				return 1;
			}
			
			if (other.layer == null)
			{
				return -1;
			}
			
			// other.Layer is the public getter and returns the same field.
			return layer.CompareTo(other.Layer);
		}
	}
}
