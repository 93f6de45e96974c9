/*
 * Stores one match participant's id, deck (card id to count), kingdom, rank and trophy count as
 * read-only values, as sent in the match-result message.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Decks;

namespace Pelsara.Mirage.Multiplayer
{
    public class PlayerData
    {
        private string playerId;
        private Dictionary<string, int> deck;
        private Kingdom kingdom;
        private int rank;
        private int trophies;

        public string PlayerId { get { return playerId; } }
        public Dictionary<string, int> Deck { get { return deck; } }
        public Kingdom Kingdom { get { return kingdom; } }
        public int Rank { get { return rank; } }
        public int Trophies { get { return trophies; } }

        public PlayerData(string playerId, Dictionary<string, int> deck, int kingdom, int rank, int trophies)
        {
            this.playerId = playerId;
            this.deck = deck;
            // The raw integer is cast to Kingdom without a range check, so an unknown number is
            // kept as an unnamed enum value.
            this.kingdom = (Kingdom)kingdom;
            this.rank = rank;
            this.trophies = trophies;
        }
    }
}
