using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	/// <summary>
	/// Asset menu entry for creating the lore data list as a ScriptableObject.
	/// </summary>
	[CreateAssetMenu (menuName = "ScriptableObject/Card Lore Data", fileName = "CardLoreData")]
	public class CardLoreData : Enum<CardLoreDataItem>
	{
	}
}
