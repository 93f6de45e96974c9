/*
 * Asset type, created from the GUI/WindowGroups menu, adding nothing to Enum<WindowGroup>.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	[CreateAssetMenu(menuName = "GUI/WindowGroups", fileName = "WindowGroups")]
	public class WindowGroups : Enum<WindowGroup>
	{
	}
}
