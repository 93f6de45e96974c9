/*
 * Collection card for a building template that adds strength, read from the typed template at the
 * card's current level, so it changes whenever Level is set.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Client.Cards
{
	public class CollectionBuildingCard : CollectionCard, IVisualizableAsBuildingCard
	{
		private BuildingCardTemplate cardTemplate;

		public int Strength
		{
			get { return cardTemplate.GetStrength(level); }
		}

		public CollectionBuildingCard(BuildingCardTemplate cardTemplate, int level)
			: base(cardTemplate, level)
		{
			this.cardTemplate = cardTemplate;
		}
	}
}
