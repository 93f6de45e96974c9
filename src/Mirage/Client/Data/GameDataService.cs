/*
 * Remembers the player's chosen game type and deck across sessions by caching each in a field and
 * persisting it to Unity PlayerPrefs. The deck getter checks the cached id against the deck
 * manager. If that fails, it falls back to the stored id, then to the first available deck, and
 * writes that choice back. Setters write PlayerPrefs and then update the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Client.Data
{
    /// <summary>
    /// Service that retains information about the current game state, like the currently chosen deck.
    /// </summary>
	public class GameDataService
    {
	    /// <summary>
	    /// PlayerPrefs keys; changing either string means values saved under the old key are no
	    /// longer read.
	    /// </summary>
	    private const string LAST_SELECTED_GAME_TYPE = "MIRAGE_LAST_SELECVTED_GAME_TYPE";
	    private const string LAST_SELECTED_DECK_KEY = "MIRAGE_LAST_SELECTED_DECK_ID";
	    private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
        
	    private GameType gameType;
	    public GameType GameType
	    {
		    get
		    {
			    // None is treated as "not loaded yet", so a stored None is read from PlayerPrefs
			    // again on every access.
			    if (this.gameType != GameType.None) 
					return gameType;
			    // With no stored key the default 0 is cast to GameType.
			    this.gameType = (GameType) PlayerPrefs.GetInt(LAST_SELECTED_GAME_TYPE, 0);
			    return this.gameType;
		    }
		    set
		    {
			    // Unlike the deck setter, no PlayerPrefs.Save call follows this write.
			    PlayerPrefs.SetInt(LAST_SELECTED_GAME_TYPE, (int) value);
			    this.gameType = value;
		    }
	    }
	    
        public const string NO_DECK_ID = "no-deck";
        private string selectedDeckId = NO_DECK_ID;
        public string SelectedDeckID
        {
            get
            {
                // The cached id is reused only while the deck manager still returns a deck for it,
                // so a removed deck forces a reload.
                if (this.selectedDeckId != NO_DECK_ID && this.deckManager.Reference.GetDeck(this.selectedDeckId) != null)
                {                        
                    return this.selectedDeckId;
                }
                
                this.selectedDeckId = PlayerPrefs.GetString(LAST_SELECTED_DECK_KEY, NO_DECK_ID);
                
                if (this.selectedDeckId != NO_DECK_ID && this.deckManager.Reference.GetDeck(this.selectedDeckId) != null)
                    return this.selectedDeckId;
                
                // Example: the stored id "x" matches no deck and the decks are [d1, d2]; d1
                // becomes selected and is saved. With no decks, the loaded id is returned as is,
                // even if no deck matches it.
                List<DeckTemplate> decks = this.deckManager.Reference.GetAllDecks();
                if (decks.Count > 0)
                {
                    this.selectedDeckId  = decks[0].DeckId;
                    
                    PlayerPrefs.SetString(LAST_SELECTED_DECK_KEY, this.selectedDeckId);
                    PlayerPrefs.Save();
                }                                
                
                return this.selectedDeckId;
            }
            set
            {
                // The value is stored without checking that the deck exists; the getter replaces
                // it later if no deck matches.
                PlayerPrefs.SetString(LAST_SELECTED_DECK_KEY, value);
                PlayerPrefs.Save();
                this.selectedDeckId = value;
            }
        }
    }
}
