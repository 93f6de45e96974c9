/*
 * Window manager that picks the orientation from the running platform, portrait on mobile and
 * landscape elsewhere. When windows are culled, it destroys every window built for the other
 * orientation and keeps the generic ones.
 */
using Pelsara.Framework;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core;
using Pelsara.Framework.UserInterface;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using PlatformID = Pelsara.Framework.UserInterface.PlatformID;

namespace Pelsara.Mirage.UI
{
	public class MirageWindowsManager : WindowManager
	{
		[Header("Debug")]
		[SerializeField]
		private bool debugScreen = true; //enables debugging orientation and platform ids

		[SerializeField, HideIf("debugScreen", false)]
		private OrientationID orientation = null;

		[SerializeField, HideIf("debugScreen", false)]
		private PlatformID platform = null;

		/// <summary>
		/// Editor hook that fills empty debug fields with portrait and mobile, so they are never
		/// left null in the inspector.
		/// </summary>
		private void OnValidate()
		{
			if (orientation == null)
				orientation = OrientationID.Portrait;
			if (platform == null)
				platform = PlatformID.Mobile;
		}

		protected override List<Window> CullWindows(Window[] windows)
		{
			OrientationID orientation = GetOrientationID();
			PlatformID platform = GetPlatformID();
			List<Window> toReturn = new List<Window>();
			// Walks backwards, so the returned list holds the kept windows in reverse of the input
			// order.
			for (int i = windows.Length - 1; i >= 0 ; i--)
			{
				Window window = windows[i];
				// Windows marked Generic survive in any orientation.
				if (window.OrientationID != OrientationID.Generic && window.OrientationID != orientation)
				{ 
					Object.Destroy(window.gameObject);
				} else {
					toReturn.Add(window);
				}
			}
			return toReturn;
		}

		public override OrientationID GetOrientationID()
		{
			if (Application.isMobilePlatform)
				return OrientationID.Portrait;
			else
				return OrientationID.Landscape;
		}

		public override PlatformID GetPlatformID()
		{
			// Mobile is checked first, so a mobile platform reports Mobile before the WebGL check
			// is reached.
			if (Application.isMobilePlatform)
				return PlatformID.Mobile;
			if (Application.platform == RuntimePlatform.WebGLPlayer)
				return PlatformID.WebGL;
			else
				return PlatformID.Standalone;
		}
	}
}
