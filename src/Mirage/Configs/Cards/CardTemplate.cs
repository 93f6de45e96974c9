/*
 * Base data for every card kind: identity, rarity, kingdom, base mana cost and a per-level list of
 * abilities and cost modifiers. The Level property selects an entry in that list, and ManaCost and
 * Ability are worked out from it each time they are read. Subclasses supply the card type and
 * build the matching collection card for a given level. Because Level is stored on the template,
 * every reader of the same template instance sees the same current level.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.Configs.Cards {
    public abstract class CardTemplate : IVisualizableAsCard {
        
        /// <summary>
        /// Hex colour string for each rarity, kept in one shared static table.
        /// </summary>
        public static Dictionary<Rarity, string> RarityColors = new Dictionary<Rarity, string> {
            {Rarity.Common, "#e2e2e2"},
            {Rarity.Rare, "#47b0ff"},
            {Rarity.Epic, "#c962ff"},
            {Rarity.Legendary, "#ff722b"}
        };

        //Basic
        private string id;
        private string localizationKey;
        private bool collectible;
        private string cardName;
        private int manaCost;
        private Rarity rarity;
        private Kingdom kingdom;
        private string text = "";
        private int level = 1;
        
        /// <summary>
        /// One entry per card level, starting from level 1 at index 0; subclasses cast the entries
        /// to their own level types.
        /// </summary>
        protected List<CardLevel> levelConfig;

        private CardVisualsDataItem visuals;

        public abstract CardType CardType { get; }
        
        public CardTemplate(string id,
            bool collectible,
            string cardName,
            Rarity rarity,
            Kingdom kingdom,
            int manaCost,
            List<CardLevel> levelConfig,
            CardVisualsDataItem visuals,
            string localizationKey = null) {
            
            this.id = id;
            // An empty or missing localization key falls back to the card id.
            this.localizationKey=string.IsNullOrEmpty(localizationKey) ? id : localizationKey;
            this.collectible = collectible;
            this.cardName = cardName;
            this.rarity = rarity;
            this.kingdom = kingdom;
            this.manaCost = manaCost;
            this.levelConfig = levelConfig;
            this.visuals = visuals;
        }

        public string Id => id;

        public string CardId => id;

        public string LocalizationKey => localizationKey;

        public bool Collectible => collectible;

        public string CardName => cardName;

        /// <summary>
        /// Re-evaluated on each read from the current Level, so changing Level changes the reported
        /// cost.
        /// </summary>
        public int ManaCost => GetManaCost(Level);

        public Rarity Rarity => rarity;
        
        public Kingdom Kingdom => kingdom;

        public string Text => text;

        public int Level {
            get => level;
            // Clamped so Level is never below 1. For example, setting 0 or -3 stores 1, which
            // keeps the level-to-index mapping from going negative.
            set => level = System.Math.Max(value, 1);
        }

        public Ability Ability => GetAbility(Level);

        public Ability GetAbility(int level) {
            // Level 1 maps to index 0. A level beyond the list's Count makes the list indexer
            // throw.
            var index = level - 1;
            return levelConfig[index].Ability;
        }

        public virtual int GetManaCost(int level) {
            var index = level - 1;
            // The level's modifier is subtracted from the base cost: base 5 with a modifier of 1
            // gives 4.
            return manaCost - levelConfig[index].ManaCostModifier;
        }

        /// <summary>
        /// True only when the id is more than four characters long.
        /// </summary>
        public bool IsGenerated => id.Length > 4;

        public CardVisualsDataItem Visuals => visuals;

        public abstract CollectionCard GetCollectionCard(int level);
    }
}
