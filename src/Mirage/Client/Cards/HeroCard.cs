/*
 * A card of type Hero that exposes unit types, movement and strength from a hero template.
 * Movement and strength are looked up at the card's level, so one template serves every level.
 */
namespace Pelsara.Mirage.Client.Cards
{
    using System.Collections.Generic;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Units;
    using Pelsara.Mirage.UI.Visualizers;

    public sealed class HeroCard : Card, IVisualizableAsUnitCard
    {
        /// <summary>
        /// This is a typed reference to the same template the base stores privately. It lets the
        /// hero-only getters be called without a cast.
        /// </summary>
        private HeroCardTemplate cardTemplate;

        public override CardType CardType
        {
            get
            {
                return CardType.Hero;
            }
        }

        public List<UnitType> UnitTypes
        {
            get
            {
                return this.cardTemplate.UnitTypes;
            }
        }

        public int Movement
        {
            get
            {
                return this.cardTemplate.GetMovement(this.level);
            }
        }

        public int Strength
        {
            get
            {
                return this.cardTemplate.GetStrength(this.level);
            }
        }

        public HeroCard(string id, HeroCardTemplate cardTemplate, Player owner, int level) : base (id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }
    }
}
