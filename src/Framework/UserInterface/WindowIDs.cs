/*
 * Returns the autoGenerateIDs flag of the WindowIDs collection held in Values, or false when
 * Values is null or is not a WindowIDs asset.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	[CreateAssetMenu(menuName = "GUI/WindowIDs", fileName = "WindowIDs")]
	public class WindowIDs : Enum<WindowID>
	{
		[SerializeField] private bool autoGenerateIDs = true;
		
		public static bool AutoGenerateIDs
		{
			get
			{
				var ids = Values as WindowIDs;
				if (ids == null) return false;
				return ids.autoGenerateIDs;
			}
		}
	}
}
