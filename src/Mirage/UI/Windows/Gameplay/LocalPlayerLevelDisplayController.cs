/*
 * Shows the local user's level inside a localized template, filled with string.Format. On game
 * initialization the template key is wrapped and shown once. It is shown again on every language
 * change until the game terminates, when the handler is unsubscribed.
 */
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public sealed class LocalPlayerLevelDisplayController:
        PlayerDisplayController
    {
        private string templateKey = "gameplay_level";
        
        [SerializeField]
        private TextMeshProUGUI textLabel;

        private ServiceReference<UserDataService> userDataService;

        private LocalizationKey localizedTemplate;
        
        protected override void OnGameInitialized()
        {
            base.OnGameInitialized();
            
            // Created before the first Display call, which needs it, and before the language
            // subscription.
            localizedTemplate = new LocalizationKey(templateKey);
            Display();
            
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLocalizationChanged;
        }

        protected override void OnGameTerminated()
        {
            base.OnGameTerminated();
            Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLocalizationChanged;
        }

        private void OnLocalizationChanged(ILocalizationService service)
        {
            Display();
        }

        private void Display()
        {
            // The template is localized again on every call, so the text follows the current
            // language.
            textLabel.text = string.Format(localizedTemplate.Localize(), userDataService.Reference.UserData.Level);
        }
    }
}
