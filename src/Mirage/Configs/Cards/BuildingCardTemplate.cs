/*
 * Models building cards, whose config for each level adds a strength value next to the ability.
 * BuildingCardTemplate reads that strength from its levelConfig list by a 1-based level, reports
 * its current strength through Level, and builds a CollectionBuildingCard for a requested level.
 */
using System.Collections.Generic;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.Configs.Cards
{
	public class BuildingLevel : CardLevel
	{      
		private int strength;
		public int Strength { get { return strength; } }

		public BuildingLevel(Ability ability, int strength)
			: base(ability)
		{
			this.strength = strength;
		}
	}

	public class BuildingCardTemplate : CardTemplate, IVisualizableAsBuildingCard
	{
		public override CardType CardType
		{
			get { return CardType.Building; }
		}

		public int Strength
		{
			get { return GetStrength(Level); }
		}

		public BuildingCardTemplate(string id, bool collectible, string name, Rarity rarity, Kingdom kingdom, int manaCost, List<CardLevel> levelConfig, CardVisualsDataItem cardVisualsDataItem)
			: base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem)
		{
		}

		public int GetStrength(int level)
		{
			// Levels are 1-based: level 1 reads levelConfig[0]. Level 0, a negative level or one
			// above Count returns -1 instead of throwing.
			int pointerLevel = level - 1;

			if (pointerLevel < 0 || pointerLevel >= levelConfig.Count)
				return -1;

			// Expects every level entry of a building template to be a BuildingLevel; any other
			// CardLevel casts to null and reading Strength then throws.
			return (levelConfig[pointerLevel] as BuildingLevel).Strength;
		}

		public override CollectionCard GetCollectionCard(int level)
		{
			return new CollectionBuildingCard(this, level);
		}
	}
}
