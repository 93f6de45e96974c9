/*
 * A card of type Unit that exposes unit types, movement and strength from a unit template.
 * Movement and strength are read at the card's current level, so one template serves every level.
 */
namespace Pelsara.Mirage.Client.Cards
{
    using System.Collections.Generic;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Units;
    using Pelsara.Mirage.UI.Visualizers;

    public sealed class UnitCard : Card, IVisualizableAsUnitCard
    {
        /// <summary>
        /// This is the same template object the base Card stores, kept with its unit type so the
        /// unit-only getters need no cast.
        /// </summary>
        private UnitCardTemplate cardTemplate;

        public override CardType CardType
        {
            get
            {
                return CardType.Unit;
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

        public UnitCard(string id, UnitCardTemplate cardTemplate, Player owner, int level) : base (id, cardTemplate, owner, level)
        {
            this.cardTemplate = cardTemplate;
        }
    }
}
