/*
 * Connects every IWindowEventListener component on this GameObject to the window named by
 * windowId: listeners are gathered in Awake, registered once the window service supplies a
 * matching window, and unregistered on destroy.
 */
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	[RequireComponent(typeof(IWindowEventListener))]
	public class WidgetLinker : MonoBehaviour
	{
		[SerializeField]
		private WindowID windowId;

		private ServiceReference<IWindowService> windowService;
		private IWindowEventListener[] eventListeners;
		private IWindow window;

		private void Awake()
		{
			eventListeners = GetComponents<IWindowEventListener>();
			// Initialize receives the service instance through this callback; until it runs,
			// window stays null, so OnDestroy skips unregistering.
			windowService.WaitForInstance(Initialize);
		}

		private void Initialize(IWindowService instance)
		{
			window = instance.GetWindow(windowId);
			if (window != null)
				RegisterListeners();
		}

		private void OnDestroy()
		{
			if (window != null)
				UnregisterListeners();
		}

		private void RegisterListeners()
		{
			for (int i = 0; i < eventListeners.Length; ++i)
			{
				eventListeners[i].RegisterEvents(window);
			}
		}

		private void UnregisterListeners()
		{
			for (int i = 0; i < eventListeners.Length; ++i)
			{
				eventListeners[i].UnregisterEvents();
			}
		}

	}
}
