/*
 * Generic base for daily offer tiles, handling the buy button for any DailyOffer. Awake wires the
 * button and calls Create. A click compares the player's amount of the offer's resource with its
 * cost. If the player falls short, it shows an insufficient-coins or insufficient-gems popup whose
 * first button opens the matching shop category. Otherwise it shows a buy confirmation whose first
 * button runs Item.Purchase and passes the result to StatusWindow.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class DailyOfferVisualizer<T> :DataVisualizer<T> where T : DailyOffer
    {
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ICardCollectionManager> collection = new ServiceReference<ICardCollectionManager>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<IResourceService> resourceService = new ServiceReference<IResourceService>(ServiceLocatorRelativeTo.Scene);

        [SerializeField]
        protected Button button;

        /// <summary>
        /// Create runs here rather than on window initialization, so the visualizer is built as
        /// soon as the component wakes.
        /// </summary>
        private void Awake()
        {
            button.onClick.AddListener(OnBuyClicked);
            Create();
        }

        private void OnBuyClicked()
        {
            Debug.Log("TRY to BUY: " + Item.Title);

            // Check if we can afford it
            string resource;
            int cost;
            int shortage;

            // The out values are filled even on success; resource and cost are then reused for the
            // confirmation text.
            if (!CanAfford(out resource, out cost, out shortage))
            {
                InfoPopupData data;
                
                // The resource string picks the popup. "hard" gives the gems popup and shop
                // category; "soft" and any other value give the coins popup.
                if (resource == "soft")
                {
                    data = InfoPopupConfigItem.InsufficientCoins.Data.OverrideButton1Callback(() => ShopWindow.Show(ShopCategory.SoftCurrency));
                }
                else if (resource == "hard")
                {
                    data = InfoPopupConfigItem.InsufficientGems.Data.OverrideButton1Callback(() => ShopWindow.Show(ShopCategory.HardCurrency));
                }
                else
                {
                    data = InfoPopupConfigItem.InsufficientCoins.Data.OverrideButton1Callback(() => ShopWindow.Show(ShopCategory.SoftCurrency));
                }

                // The resource name is looked up under the key "resource-" plus the resource
                // string and lowercased. It fills the title, the message (together with the
                // shortage) and the button label.
                var translatedshortage = localization.Reference.GetString("resource-" + resource).ToLower();

                data.OverrideTitleFormatArguments(translatedshortage)
                    .OverrideMessageFormatArguments(translatedshortage, shortage)
                    .OverrideButton1LabelFormatArguments(translatedshortage)
                    .Show();

                return;
            }

            var translatedresource = localization.Reference.GetString("resource-" + resource).ToLower();

            // Nothing is bought here; Purchase runs only if the player presses the confirmation's
            // first button.
            InfoPopupConfigItem.BuyConfirmation.Data.OverrideTitleFormatArguments(translatedresource)
                    .OverrideMessageFormatArguments(translatedresource, cost)
                    .OverrideButton1Callback(() => StatusWindow.Show(Item.Purchase()))
                    .Show();
        }

        /// <summary>
        /// Example: cost 100 with 60 owned gives a shortage of 40 and returns false. With 150
        /// owned, the shortage clamps to 0 and it returns true.
        /// </summary>
        private bool CanAfford(out string resource, out int cost, out int shortage)
        {
            resource = Item.Resource;
            cost = Item.Cost;
            shortage = Math.Max(0, cost - resourceService.Reference.GetAmount(resource));
            return resourceService.Reference.GetAmount(resource) >= cost;
        }
    }
}
