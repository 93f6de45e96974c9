/*
 * Shows one card offer in the daily shop, on top of the shared daily-offer buying flow. OnDisplay
 * borrows small card visuals for the offered product from the VisualsManager, parents them under
 * cardAnchor, hooks their click and drag events, and then sets the outline through
 * UpdateFusionGUI. OnReset hands the visuals back to the manager. The outline and its colour
 * depend on the player's owned copy of the card, that copy's experience, and the WildCard resource
 * amount. Clicking the card or this object opens CardInfoWindow, unless the offer has reached its
 * maximum.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class CardOfferVisualizer : DailyOfferVisualizer<CardOffer>, IPointerClickHandler
    {
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ICardCollectionManager> collection = new ServiceReference<ICardCollectionManager>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<ICardConfigManager> cardConfigManager = new ServiceReference<ICardConfigManager>(ServiceLocatorRelativeTo.Scene);
        private ServiceReference<IResourceService> resourceService = new ServiceReference<IResourceService>(ServiceLocatorRelativeTo.Scene);

        [SerializeField]
        private Transform cardAnchor;

        [SerializeField]
        private GameObject newIndicator;
        [SerializeField]
        private Color enoughCopiesColor;

        /// <summary>
        /// Borrowed from VisualsManager in OnDisplay and released in OnReset. It is null from a
        /// reset until the next display.
        /// </summary>
        private CardVisuals cardVisuals;

        protected override void OnDisplay()
        {
            base.OnDisplay();

            VisualsManager visuals = ServiceLocator.Service<VisualsManager>.Instance;

            // The template is fetched with the product ID and the argument 1, the same call
            // OnPointerClick uses when the player owns no copy.
            cardVisuals = visuals.GetCardVisuals(cardConfigManager.Reference.GetCardTemplate(Item.ProductId, 1), CardVisuals.Size.Small);

            // Passing false keeps the visuals' local layout instead of preserving their world
            // position. The scale is then forced to one, so the anchor alone decides the size.
            cardVisuals.transform.SetParent(cardAnchor, false);
            cardVisuals.transform.localScale = Vector3.one;

            // Passes whether the offer is still below its maximum.
            cardVisuals.SetAvailableGraphics(!Item.MaxReached);

            cardVisuals.OnBeginDragEvent += OnBeginCardDrag;
            cardVisuals.OnDragEvent += OnCardDrag;
            cardVisuals.OnEndDragEvent += OnEndCardDrag;

            // Card clicks go through the two-argument overload, which forwards to the
            // IPointerClickHandler method. A click on the card and a click on this object
            // therefore take the same path.
            cardVisuals.OnPointerClickEvent += OnPointerClick;

            UpdateFusionGUI();
        }

        /// <summary>
        /// Runs once per display, so later changes to the collection or wildcard amount are not
        /// reflected until the next OnDisplay.
        /// </summary>
        private void UpdateFusionGUI()
        {
            CollectionCard card = collection.Reference.GetCard(Item.ProductId);

            // The new indicator shows exactly when the collection has no card for this product ID.
            newIndicator.SetActive(card == null);

            if (card == null)
            {
                cardVisuals.Outline.EnableOutline(false);
                return;
            }

            // A card at level 5 never gets an outline, whatever the wildcard amount.
            if (card.Level == 5)
            {
                cardVisuals.Outline.EnableOutline(false);
                return;
            }

            int wildcardAmount = resourceService.Reference.GetAmount<WildCard>();

            int fuseRatio = Configs.General.GeneralConfig.GetFuseRatio(card.Rarity);

            // Example: target 10, current 7 and fuse ratio 3 give 9, so the outline needs at least
            // 9 wildcards. A current at or above the target clamps to 0.
            int missingExperience = Mathf.Max(0, card.TargetExperience - card.CurrentExperience) * fuseRatio;

            cardVisuals.Outline.ResetColor();
            // Even when enough wildcards exist, a maxed offer keeps the outline off.
            cardVisuals.Outline.EnableOutline(missingExperience <= wildcardAmount && !Item.MaxReached);

            // Checked after ResetColor, so enoughCopiesColor shows only while experience already
            // meets the target; otherwise the default colour returns.
            if ((card.TargetExperience - card.CurrentExperience) <= 0 )
            {
                cardVisuals.Outline.SetColor(enoughCopiesColor);
            }

        }

        protected override void OnReset()
        {
            base.OnReset();

            ServiceLocator.Service<VisualsManager>.Instance.ReleaseCardVisuals(cardVisuals);
            cardVisuals = null;
        }

        public void OnPointerClick(CardVisuals visuals, PointerEventData eventData)
        {
            OnPointerClick(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Maxed offers ignore clicks and open no window.
            if (Item.MaxReached)
            {
                return;
            }

            CollectionCard card = collection.Reference.GetCard(Item.ProductId);

            // A player without the card still gets an info window, for a new CollectionCard built
            // from the template with the argument 1.
            if (card == null)
            {
                card = new CollectionCard(cardConfigManager.Reference.GetCardTemplate(Item.ProductId, 1), 1);
            }

            CardInfoWindow.Show(card);
        }

        private void OnCardDrag(CardVisuals visuals, PointerEventData data)
        {

        }

        private void OnBeginCardDrag(CardVisuals visuals, PointerEventData data)
        {

        }
    
        private void OnEndCardDrag(CardVisuals visuals, PointerEventData data)
        {

        }

        public void OnDrag(PointerEventData eventData)
        {
            
        }

    }
}
