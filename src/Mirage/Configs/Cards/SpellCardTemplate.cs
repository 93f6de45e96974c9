/*
 * Spell card data. It adds no stats to the base card and passes no localization key, so the
 * localization key always falls back to the id. Its collection card is the plain base type.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using Kingdom = Pelsara.Mirage.Configs.Decks.Kingdom;
namespace Pelsara.Mirage.Configs.Cards {
    public class SpellCardTemplate : CardTemplate {
        private int baseManaCost;

        public override CardType CardType => CardType.Spell;

        public SpellCardTemplate( string id,
            bool collectible,
            string name,
            Rarity rarity,
            Kingdom kingdom,
            int manaCost,
            List<CardLevel> levelConfig,
            CardVisualsDataItem cardVisualsDataItem): base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem) {
            this.baseManaCost = manaCost;
        }

        public override CollectionCard GetCollectionCard(int level) {
            return new CollectionCard(this, level);
        }
    }
}
