/*
 * Bundles a reward's scene object with the card template, type, rarity, kingdom, and whether the
 * card is new.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public struct CardToRewardData
    {
        public GameObject RewardObject;
        public CardTemplate CardTemplate;
        public CardType CardType;
        public Rarity CardRarity;
        public Kingdom CardKingdom;
        public bool IsNewCard;
    }
}
