/*
 * Collection card for a unit template, kept typed as UnitCardTemplate so movement, strength and
 * unit types can be read. Movement and strength follow the inherited level and change when Level
 * is set.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client.Cards
{
	public class CollectionUnitCard : CollectionCard, IVisualizableAsUnitCard, IVisualizableAsBuildingCard
	{
		private UnitCardTemplate cardTemplate;

		public int Movement
		{
			get { return cardTemplate.GetMovement(level); }
		}

		public int Strength
		{
			get { return cardTemplate.GetStrength(level); }
		}

		public List<UnitType> UnitTypes
		{
			get { return cardTemplate.UnitTypes; }
		}

		public CollectionUnitCard(UnitCardTemplate cardTemplate, int level)
			: base(cardTemplate, level)
		{
			this.cardTemplate = cardTemplate;
		}
	}
}
