/*
 * Routes the Escape key, which Unity also reports for the Android back button, to the open window
 * with the highest layer order that has any IOnBackButtonPressed handler beneath it. Each handler
 * in that window runs, and lower windows are not notified.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pelsara.Framework.Core;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI
{
	public class BackButtonController : MonoBehaviour
	{
		/// <summary>
		/// Set by whichever instance ran Awake most recently.
		/// </summary>
		private static BackButtonController instance;

		public static BackButtonController Instance { get { return instance; } }

		private WindowManager windowManager { 
			get { return ServiceLocator.Service<IWindowService>.Instance as WindowManager; }
		}

		public void Awake()
		{
			instance = this;
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				NotifyWindow();
			}
		}

		private void NotifyWindow()
		{
			List<Window> windows = windowManager.OpenWindows.ToList();
			// Sorts by descending Layer.Order, so the topmost window is checked first.
			windows.Sort((Window a, Window b) => {
				return b.Layer.Order - a.Layer.Order;
			});
			for (int i = 0; i < windows.Count; i++)
			{
				var components = windows[i].GetComponentsInChildren<IOnBackButtonPressed>();
				// A window with no handlers is skipped, so the press falls through to the next
				// window down.
				if (!components.IsEmpty())
				{
					for (int j = 0; j < components.Length; j++)
					{
						components[j].OnBackButtonPressed();
					}
					return;
				}
			}
		}
	}
}
