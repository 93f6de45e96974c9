/*
 * Collects a user's startup state: profile, owned cards, deck templates, trophies, bonus stars,
 * ranks, offers, quests as jagged string arrays, resources and campaign values. The cards, decks,
 * quests and resources start empty; profile, offers and campaign start null.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;
    using Socket;

    public class UserStartupData
    {
        public ProfileData profile;
        public List<CollectionData> cards = new List<CollectionData>();
        public List<DeckTemplateData> decks = new List<DeckTemplateData>();
        public int trophies;
        public int bonusStars;
        public int rank;
        public int highestRank;
        public UserProductData offers;
        public string[][] quests = new string[0][];
        public Dictionary<string, int> resources = new Dictionary<string, int>();
        public Dictionary<string, int> campaign;
    }
}
