/*
 * Writes the seat's player name into the label when a game starts, except that the remote player
 * in a single-player game is shown as "CPU".
 */
using Pelsara.Mirage.Client;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public sealed class PlayerNameDisplayController : PlayerDisplayController
    {
        [SerializeField]
        private TextMeshProUGUI textLabel = null;

        protected override void OnGameInitialized()
        {
            base.OnGameInitialized();
            Display();
        }

        private void Display()
        {
            textLabel.text = player.Name;

            if (gameService.Reference.RemotePlayer == player && gameService.Reference.IsSinglePlayer)
            {
                textLabel.text = "CPU";
            }
        }
    }
}
