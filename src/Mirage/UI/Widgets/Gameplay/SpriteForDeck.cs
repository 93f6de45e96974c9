/*
 * Shows the local player's kingdom deck sprite in a UI Image for the length of a game. When its
 * window initializes, it subscribes to the game service's start and end events. On start it looks
 * up the kingdom's visuals, keeps the deck ResourceSprite and assigns the sprite it yields. On end
 * it unloads that same ResourceSprite.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Gameplay
{
    // ======================================================================== //


    public class SpriteForDeck : 
        MonoBehaviour,
        IOnWindowInitialized
    {
        private ServiceReference<IGameService> gameService;
        private ServiceReference<ICardConfigManager> cardManager;
        private ServiceReference<GameDataService> gameDataService;
        private ServiceReference<IDeckManager> deckManager;


        // ---------------------------------------------------------------- //


        [SerializeField]
        private Image image;


        /// <summary>
        /// Held between the two handlers so OnGameTerminated unloads the exact resource
        /// OnGameInitialized loaded; it is set only there, so termination expects initialization to
        /// have run first.
        /// </summary>
        private ResourceSprite sprite;


        // ---------------------------------------------------------------- //


        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }


        // ---------------------------------------------------------------- //


        private void OnGameInitialized()
        {
            var kingdom = gameService.Reference.LocalPlayer.GetKingdomOfPlayer();

            sprite = kingdom.GetVisuals().DeckSprite;
            image.sprite = sprite.Get();
        }

        private void OnGameTerminated()
        {
            sprite.Unload();
        }
       
    }


    // ======================================================================== //
}
