/*
 * Caches the player's decks by id and mirrors changes to the server through MultiplayerService,
 * raising OnDeckDataChanged after each local change. SaveDeck creates a deck that has no id and
 * updates one that does. Creation waits for the server to return an id before caching the deck.
 * Updates and removals change the cache and send to the server immediately. CreateStarterDeck
 * builds a deck from owned cards, saves it, and then selects it in game data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Client
{
    public class RemoteDeckManager : IDeckManager
    {
        /// <summary>
        /// Localization key for the starter deck's display name.
        /// </summary>
        private const string STARTER_DECK_KEY = "starterdeck_name";

        private Dictionary<string, DeckTemplate> decksPerID = new Dictionary<string, DeckTemplate>();
        public event Action OnDeckDataChanged;

        private ServiceReference<GameDataService> gameData;
        private ServiceReference<MultiplayerService> multiplayerServiceReference;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<ICardCollectionManager> collectionManager;
        private ServiceReference<GameDataService> gameDataService;

        private MultiplayerService multiplayerService { get { return multiplayerServiceReference.Reference; } }

        public int DeckAmount { get { return this.decksPerID.Count; } }

        public void Initialize(ServerStartupData startupData)
        {
            // Clearing first makes a repeated Initialize replace the cached decks instead of
            // merging into them.
            this.decksPerID.Clear();
            for (int i = 0; i < startupData.UserDecks.Count; i++) {
                this.decksPerID[startupData.UserDecks[i].DeckId] = startupData.UserDecks[i];
            }
            this.OnDeckDataChanged.Dispatch();
        }

        public DeckTemplate GetDeck(string deckId)
        {
            DeckTemplate deckTemplate;
            if (!this.decksPerID.TryGetValue(deckId, out deckTemplate)) { return null; }
            return deckTemplate;
        }

        public List<DeckTemplate> GetAllDecks()
        {
            return this.decksPerID.Values.ToList();
        }

        public void SaveDeck(DeckTemplate deck, Action<string> deckSavedCallback = null)
        {
            if (string.IsNullOrEmpty(deck.DeckId)) {
                this.CreateDeck(deck, deckSavedCallback);
            } else {
                this.UpdateDeck(deck, deckSavedCallback);
            }
        }

        private void CreateDeck(DeckTemplate deck, Action<string> deckCreatedCallback = null)
        {
            Action<string> callback = null;
            // The variable is declared before the lambda is assigned so the lambda can remove
            // itself from the listener after it handles a created-deck id.
            callback = (deckId) =>
            {
                deck.DeckId = deckId;
                this.decksPerID[deck.DeckId] = deck;
                deckCreatedCallback.Dispatch(deckId);
                multiplayerService.GetListener<DeckCreateListener>().RemoveCallback(callback);
                this.OnDeckDataChanged.Dispatch();
            };
            multiplayerService.GetListener<DeckCreateListener>().AddCallback(callback);
            multiplayerService.SendDeckCreate(deck);
        }

        private void UpdateDeck(DeckTemplate deck, Action<string> deckUpdatedCallback = null)
        {
            // The cache is updated and the callback runs right away, without waiting for any reply
            // from the server.
            this.decksPerID[deck.DeckId] = deck;
            multiplayerService.SendDeckUpdate(deck);
            deckUpdatedCallback.Dispatch(deck.DeckId);
            this.OnDeckDataChanged.Dispatch();
        }

        public void RemoveDeck(DeckTemplate deck)
        {
            // The deck leaves the cache before the delete is sent.
            this.decksPerID.Remove(deck.DeckId);
            multiplayerService.SendDeckDelete(deck.DeckId);
            this.OnDeckDataChanged.Dispatch();
        }

        public void CreateStarterDeck(Action<string> callback = null, Action failCallback = null)
        {
            DeckTemplate newDeck = new DeckTemplate();
            int deckSize = GeneralConfig.GetDeckSize();
            newDeck.Name = localization.Reference.GetString(STARTER_DECK_KEY);
            newDeck.Kingdom = Kingdom.Neutral;

            var collectionCards = collectionManager.Reference.GetAllCards();
            // Fails early when the player owns fewer cards than a deck needs, since no filtering
            // can fill the deck then.
            if (collectionCards.Length < deckSize) {
                failCallback.Dispatch();
                return;
            }

            // Cards are taken in collection order. Neutral cards always fit, the first non-neutral
            // card fixes the deck's kingdom, and cards of other kingdoms are skipped. For example,
            // with a deck size of 3 and cards [Neutral, X, Y, X], the deck gets Neutral, X, X, and
            // Y is skipped.
            for (int i = 0; i < collectionCards.Length; ++i) {
                if (collectionCards[i].Kingdom != Kingdom.Neutral) {
                    if (newDeck.Kingdom != Kingdom.Neutral && collectionCards[i].Kingdom != newDeck.Kingdom) { continue; }
                    newDeck.Kingdom = collectionCards[i].Kingdom;
                }
                newDeck.AddCard(collectionCards[i].CardTemplate.Id);
                if (newDeck.Count == deckSize) { break; }
            }
            // Kingdom filtering can leave too few cards even when the collection is large enough,
            // so the size is checked again.
            if (newDeck.Count < deckSize) {
                failCallback.Dispatch();
                return;
            }
            // A deck built only from neutral cards is given the Swarm kingdom.
            if (newDeck.Kingdom == Kingdom.Neutral) { newDeck.Kingdom = Kingdom.Swarm; }

            // The new deck is selected only when the save callback runs. On the create path that
            // happens after the server sends back the new id.
            this.SaveDeck(newDeck, (newDeckId) =>
            {
                this.gameDataService.Reference.SelectedDeckID = newDeckId;
                callback.Dispatch(newDeckId);
            });
        }
    }
}
