/*
 * Holds one kingdom's deck look as serialized data, exposed through read-only properties.
 * GetCardColors uses the CardType value as an index into cardColors, so that array needs one entry
 * per card type, in enum order.
 */
using System;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Mirage.Configs.Cards;
using UnityEngine;

namespace Pelsara.Mirage.UI.DeckVisualization
{
    /// <summary>
    /// The look of one kingdom's decks and cards, named by the kingdom.
    /// </summary>
    public class DeckVisualsDataItem : EnumItem
    {
        /// <summary>
        /// Marked Serializable so Unity stores each colour set inline in the array.
        /// </summary>
        [Serializable]
        public class CardColors
        {
            public Color darkColor;
            public Color lightColor;
            public Color glowColor;
        }

        [SerializeField]
        private Color deckColor;
        [SerializeField]
        private ResourceSprite deckSprite;
        [SerializeField]
        private ResourceSprite smallDeckSprite;
        [SerializeField]
        private Sprite icon;
        [SerializeField]
        private Sprite smallIcon;
        [SerializeField]
        private ResourceSprite gameplayIcon;
        /// <summary>
        /// Labels each array entry with a CardType name, matching the index GetCardColors uses.
        /// </summary>
        [SerializeField, EnumAsIndex(typeof(CardType))]
        private CardColors[] cardColors;

        public Color DeckColor { get { return deckColor; } }
        public ResourceSprite DeckSprite { get { return deckSprite; } }
        public ResourceSprite SmallDeckSprite { get { return smallDeckSprite; } }
        public Sprite Icon { get { return icon; } }
        public Sprite SmallIcon { get { return smallIcon; } }
        public ResourceSprite GameplayIcon { get { return gameplayIcon; } }

        public CardColors GetCardColors(CardType cardType)
        {
            // A card type whose int value is 2 reads the third entry. A value outside the array's
            // length throws IndexOutOfRangeException.
            return cardColors[(int)cardType];
        }
    }
}
