/*
 * Unit card data that mirrors the hero template. It has a fixed movement value, a list of unit
 * types, and a strength read from each level entry, which is expected to be a UnitLevel. Strength
 * and Movement follow the current Level, and GetCollectionCard wraps the template in a
 * unit-specific collection card.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using Kingdom = Pelsara.Mirage.Configs.Decks.Kingdom;
namespace Pelsara.Mirage.Configs.Cards {
    public class UnitCardTemplate : CardTemplate, IVisualizableAsUnitCard , IVisualizableAsBuildingCard{
        
        private int movement;
        private List<UnitType> unitTypes;
        public override CardType CardType => CardType.Unit;
        
        public int Movement => GetMovement(Level);

        public UnitCardTemplate(string id,
            bool collectible,
            string name,
            Rarity rarity,
            Kingdom kingdom,
            List<UnitType> unitTypes,
            int manaCost,
            int movement,
            List<CardLevel> levelConfig,
            CardVisualsDataItem cardVisualsDataItem, string localizationKey = null) : base(id, collectible, name, rarity, kingdom, manaCost, levelConfig, cardVisualsDataItem, localizationKey) {

            this.movement = movement;
            this.unitTypes = unitTypes;
        }
        
        /// <summary>
        /// Returns -1 for a level with no entry instead of throwing. For example, with two entries,
        /// level 3 gives -1.
        /// </summary>
        public int GetStrength(int level) {
            int index = level - 1;
            if (index< 0 || index >= levelConfig.Count) {
                return -1;
            }
            // An entry that is not a UnitLevel becomes null through the "as" cast, and reading
            // Strength on it then throws.
            return (levelConfig[index] as UnitLevel).Strength;
        }
        
        public override CollectionCard GetCollectionCard(int level) {
            return new CollectionUnitCard(this, level);
        }

        /// <summary>
        /// The level is ignored, so movement is constant at every level.
        /// </summary>
        public int GetMovement(int level) {
            return movement;
        }

        public int Strength => GetStrength(Level);
        public List<UnitType> UnitTypes => unitTypes;
    }
}
