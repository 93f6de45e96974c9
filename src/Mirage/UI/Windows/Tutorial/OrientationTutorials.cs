/*
 * Holds a portrait and an optional widescreen variant of one tutorial, both set in the inspector,
 * and picks one of them from the window service's current orientation.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
	[Serializable]
	public class OrientationTutorialsBase { }

	[Serializable]
	public class OrientationTutorials<T> : OrientationTutorialsBase where T : TutorialBase
	{
		[SerializeField]
		private T portraitVersion;

		[SerializeField]
		private T widescreenVersion;

		private static ServiceLocator.ServiceReference<IWindowService> windowService;

		public T PortraitVersion
		{
			get
			{
				return this.portraitVersion;
			}
		}

		public T WidescreenVersion
		{
			get
			{
				return this.widescreenVersion;
			}
		}

		/// <summary>
		/// Returns the widescreen variant only when one is assigned and the orientation is
		/// Landscape. Every other case, including a null widescreen variant, returns the portrait
		/// variant.
		/// </summary>
		public T GetTutorialForCurrentOrientation()
		{
			if (this.widescreenVersion == null)
			{
				return this.portraitVersion;
			}
			if (OrientationTutorials<T>.windowService.Reference.GetOrientationID() != OrientationID.Landscape)
			{
				return this.portraitVersion;
			}
			return this.widescreenVersion;
		}
	}
}
