/*
 * Shows the localized short name of the selected campaign group in a text label when a game
 * starts. It redraws the name on language changes until the game ends, and leaves the label blank
 * when no group is selected.
 */
using UnityEngine;
using Pelsara.Mirage.Client;
using Pelsara.Framework.Core.ServiceLocator;
using TMPro;
using Pelsara.Mirage.Campaign;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public sealed class CampaignNameDisplayController : MonoBehaviour, IOnWindowInitialized
    {
        private ServiceReference<CampaignService> campaignService = "campaignService";
        private ServiceReference<ILocalizationService> localization = "localizationService";
        private ServiceReference<IGameService> gameService = "gameService";

        [SerializeField] private TextMeshProUGUI textLabel;

        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            Display();
            // The language listener is attached only between game initialization and termination,
            // so language changes outside a game are not shown.
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLocalizationChanged;
        }

        private void OnGameTerminated()
        {
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLocalizationChanged;
        }

        private void OnLocalizationChanged(ILocalizationService service)
        {
            Display();
        }

        private void Display()
        {
            if(campaignService.Reference.SelectedGroup != null)
            {
                // The key is the prefix plus the group id; for example, id 7 gives
                // "kingdomshort-7".
                string id = "kingdomshort-" + campaignService.Reference.SelectedGroup.Id;
                string str = localization.Reference.GetString(id, null);
                textLabel.text = str;
            }
            else
            {
                textLabel.text = "";
            }
        }
    }
}
