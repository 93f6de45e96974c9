/*
 * Turns a chest config into the card rarities a pack shows: Cards holds the guaranteed rarities as
 * a list, Chances maps each of the four rarities to its configured perceived chance, and Amount is
 * the pack's total card count.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.IAP
{
    public class FakePackReward
    {
        public List<Rarity> Cards { get; private set; }

        public Dictionary<Rarity, int> Chances { get; private set; }

        public int Amount { get; private set; }

        public FakePackReward(ChestConfigData data)
        {
            // Amount is read straight from cardsAmount and is not derived from the length of
            // Cards.
            Amount = data.cardsAmount;
            
            // Guaranteed cards are listed in the order Common, Rare, Epic, Legendary; for example
            // commonFixedAmount 2 and rareFixedAmount 1 give [Common, Common, Rare]. A negative
            // amount makes the array constructor throw.
            Cards = new List<Rarity>();
            Cards.AddRange(new Rarity[data.commonFixedAmount].Select(_ => Rarity.Common));
            Cards.AddRange(new Rarity[data.rareFixedAmount].Select(_ => Rarity.Rare));
            Cards.AddRange(new Rarity[data.epicFixedAmount].Select(_ => Rarity.Epic));
            Cards.AddRange(new Rarity[data.legendaryFixedAmount].Select(_ => Rarity.Legendary));

            // Each rarity is added exactly once, so the dictionary always holds all four keys.
            Chances = new Dictionary<Rarity, int>();
            Chances.Add(Rarity.Common, data.commonPerceivedChance);
            Chances.Add(Rarity.Rare, data.rarePerceivedChance);
            Chances.Add(Rarity.Epic, data.epicPerceivedChance);
            Chances.Add(Rarity.Legendary, data.legendaryPerceivedChance);
        }
    }
}
