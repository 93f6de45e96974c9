/*
 * Holds one deck's ID, name, kingdom number and card ID list; cards starts null.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using System.Collections.Generic;

    public class DeckTemplateData
    {
        public string deckId;
        public string name;
        public int kingdom;
        public List<string> cards;

        public DeckTemplateData()
        {
        }
    }
}
