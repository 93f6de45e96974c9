namespace Pelsara.Mirage.UI.CardVisualization
{
    using System;
    using Framework.Core.ServiceLocator;
    using Framework.Localization;
    using UnityEngine;
    using Visualizers;

    using Item = Visualizers.ICardName;

    /// <summary>
    /// Shows a card's localized name in upper case.
    /// </summary>
    public class NameDisplay : DataVisualizer<Item>
    {
        [SerializeField]
        private TMPro.TextMeshProUGUI cardName;

        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        protected override void OnDisplay()
        {
            // The key is built as "<key>-name" and the looked-up name is upper-cased for display.
            cardName.text = localization.Reference.GetString(string.Format("{0}-name", Item.LocalizationKey)).ToUpper();
        }
    }
}
