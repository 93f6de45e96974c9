/*
 * Card template configuration split into four category lists; each template holds base stats plus
 * five per-level records of mana cost modifier, strength and ability.
 */
using Pelsara.Framework;
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class CardConfigData
	{
		/// <summary>
		/// All four lists start empty rather than null, so a payload without a category still
		/// yields an empty list.
		/// </summary>
		public List<CardTemplateData> units = new List<CardTemplateData>();
		public List<CardTemplateData> heroes = new List<CardTemplateData>();
		public List<CardTemplateData> spells = new List<CardTemplateData>();
		public List<CardTemplateData> buildings = new List<CardTemplateData>();
	}

	public class CardLevelData
	{
		public int manaCostModifier;
		public int strength;
		public string ability;
	}

	public class CardTemplateData
	{
		public string cardId;
		public bool collectible;
		public string name;
		public int cardType;
		public int kingdom;
		public string cardRarity;
		public int manaCost;
		public List<string> subTypes;
		public int movement;
		public string ability;

		/// <summary>
		/// Levels are five fixed fields, not a list, so any lookup by level number must pick the
		/// matching field itself.
		/// </summary>
		public CardLevelData level1;
		public CardLevelData level2;
		public CardLevelData level3;
		public CardLevelData level4;
		public CardLevelData level5;
	}
}
