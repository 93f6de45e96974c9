using System.Collections.Generic;
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
    /// <summary>
    /// The look of one card, named by the card's id: its art, the pool its piece is taken from,
    /// what triggers its ability and the effects that show it.
    /// </summary>
    public class CardVisualsDataItem : EnumItem
    {
        [SerializeField]
        private ResourceSprite cardBackgroundBig;
        [SerializeField]
        private ResourceSprite cardBackgroundSmall;
        [SerializeField]
        private TileObjectPoolDataItem tileObjectPoolType;
        [SerializeField]
        private AbilityTriggerType abilityTriggerType;
        [SerializeField]
        private List<AbilityEffectResultTask> abilityEffectTypes;

        public ResourceSprite CardBackgroundBig { get { return cardBackgroundBig; } }
        public ResourceSprite CardBackgroundSmall { get { return cardBackgroundSmall; } }
        public TileObjectPoolDataItem TileObjectPoolType { get { return tileObjectPoolType; } }
        public AbilityTriggerType AbilityTriggerType { get { return abilityTriggerType; } }

        /// <summary>
        /// The listeners that play the ability's effect, first one first.
        /// </summary>
        public List<AbilityEffectResultTask> AbilityEffectTypes { get { return abilityEffectTypes; } }

        /// <summary>
        /// The look of a hero, spell or unit card that has none of its own.
        /// </summary>
        public static CardVisualsDataItem NoHeroCardData
        {
            get { return Enum<CardVisualsDataItem>.GetEnumItemByName("NoHeroCardData"); }
        }

        /// <summary>
        /// The look of a building card that has none of its own.
        /// </summary>
        public static CardVisualsDataItem NoBuildingCardData
        {
            get { return Enum<CardVisualsDataItem>.GetEnumItemByName("NoBuildingCardData"); }
        }
    }
}
