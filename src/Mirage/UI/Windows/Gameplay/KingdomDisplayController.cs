/*
 * Sets the player's kingdom icon once the game is initialized, using the gameplay icon sprite from
 * the kingdom's deck visuals; player comes from the PlayerDisplayController base.
 */
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.DeckVisualization;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public sealed class KingdomDisplayController:
            PlayerDisplayController
    {
        [SerializeField]
        private Image kingdomIcon;

        protected override void OnGameInitialized()
        {
            base.OnGameInitialized();

            Display();
        }
        
        private void Display()
        {
            DeckVisualsDataItem visuals = player.Kingdom.GetVisuals();
            kingdomIcon.sprite = visuals.GameplayIcon.Get();
        }
    }
}
