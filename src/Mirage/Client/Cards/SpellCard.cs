/*
 * A card of type Spell that adds nothing beyond Card. All of its data comes from the base class
 * reading the spell template.
 */
namespace Pelsara.Mirage.Client.Cards
{
    using Pelsara.Mirage.Configs.Cards;

    public sealed class SpellCard : Card
    {
        public override CardType CardType
        {
            get
            {
                return CardType.Spell;
            }
        }

        public SpellCard(string id, SpellCardTemplate cardTemplate, Player owner, int level) : base (id, cardTemplate, owner, level)
        {
        }
    }
}
