/*
 * Holds deck templates looked up by string id and set up from server startup data, with saving,
 * removal, a starter deck and a change event.
 */
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client {

    public interface IDeckManager
    {
        void Initialize(ServerStartupData serverStartupData);
        DeckTemplate GetDeck(string deckId);
        List<DeckTemplate> GetAllDecks();
        int DeckAmount { get; }
        void SaveDeck(DeckTemplate deckTemplate, Action<string> deckCreatedCallback = null);
        void RemoveDeck(DeckTemplate deckTemplate);
        event Action OnDeckDataChanged;
        /// <summary>
        /// Both callbacks are optional and default to null.
        /// </summary>
        void CreateStarterDeck(Action<string> callback = null, Action failCallback = null);
    }
}
