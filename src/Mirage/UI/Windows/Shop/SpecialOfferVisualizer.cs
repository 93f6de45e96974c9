/*
 * Shows a product's title and description, and opens the product info window when the card is
 * clicked through Unity's IPointerClickHandler.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.UI.Widgets.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class SpecialOfferVisualizer : DataVisualizer<IProduct>, IPointerClickHandler
    {
        #region References
        private ServiceReference<Framework.UserInterface.IWindowService> windowService;
        #endregion

        #region Properties
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI description;
        #endregion

        #region Services
        private ServiceReference<ILocalizationService> localization;
        #endregion

        /// <summary>
        /// Both labels are used without null checks, so they must be assigned.
        /// </summary>
        protected override void OnDisplay()
        {
            title.text = Item.Title;
            description.text = Item.Description;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Item is passed straight to the info window, so the click is meaningful only after
            // Initialize.
            ProductInfoWindow.Show(Item);
        }
    }
}
