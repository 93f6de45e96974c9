/*
 * Asset holding the configured event items, created from the editor menu.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Events
{
	[CreateAssetMenu(menuName = "ScriptableObject/Event Config", fileName = "EventConfig")]
	public class EventConfig: Enum<EventConfigItem>
	{
	}
}
