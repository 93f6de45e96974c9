using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.EmoteVisualization
{
	/// <summary>
	/// Asset holding the emote visuals entries; creatable from the editor menu.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObject/Emote Visuals Data", fileName = "EmoteVisualsData")]
	public class EmoteVisualsData : Enum<EmoteVisualsDataItem>
	{
	}
}
