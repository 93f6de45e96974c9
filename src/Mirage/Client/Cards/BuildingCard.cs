/*
 * A card of type Building whose strength is read from its own building template at the card's
 * level. It keeps that template typed alongside the generic one that the base Card stores.
 */
namespace Pelsara.Mirage.Client.Cards
{
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.UI.Visualizers;

    public sealed class BuildingCard : Card, IVisualizableAsBuildingCard
    {
        private BuildingCardTemplate cardTemplate;
        public override CardType CardType
        {
            get
            {
                return CardType.Building;
            }
        }

        public int Strength
        {
            get
            {
                // The card's level picks the value, so one template yields a different strength at
                // each level.
                return this.cardTemplate.GetStrength(this.level);
            }
        }

        public BuildingCard(string id, BuildingCardTemplate cardTemplate, Player owner, int level) : base (id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }
    }
}
