/*
 * Shop page for the Packs category, with three sections: pack products as ProductVisualizer cards,
 * card offers in a fixed set of pre-placed visualizers, and one wildcard offer. Products come from
 * the base OnDisplay, which has to run first. Hiding the page marks card offers as seen, and
 * HasNewItems asks the shop service whether unseen ones exist, which drives the tab badge.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using Pelsara.UI.Widgets.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryCards : ShopCategoryPage
    {
        #region Properties
        protected override ShopCategory Category => ShopCategory.Packs;

        [SerializeField]
        private CardOfferVisualizer[] cardOfferVisualizers;
        [SerializeField]
        private WildcardOfferVisualizer wildcardOfferVisualizer;
        [SerializeField]
        private LayoutGroup cardOfferLayoutGroup;
        [SerializeField]
        private Text noCardOffersText;
        [SerializeField]
        private ProductVisualizer packOfferVisualizer;
        [SerializeField]
        private LayoutGroup packOfferLayoutGroup;
        #endregion

        #region References
        private ServiceReference<IShopService> shopService;
        #endregion

        protected override void OnDisplay()
        {
            base.OnDisplay();

            // Products is already limited to Packs; of those, only ShopProduct entries become pack
            // cards.
            var packProducts = Products.OfType<ShopProduct>().Cast<IProduct>().ToList();
            packOfferLayoutGroup.Populate<IProduct, ProductVisualizer>(packProducts, packOfferVisualizer.gameObject);
            var cardOffers = Products.OfType<CardOffer>().ToList();

            // Visualizers beyond the number of offers are hidden: with three visualizers and two
            // offers, the third is off. Offers beyond the array length are not shown.
            for (int i = 0; i < cardOfferVisualizers.Length; i++)
            {
                cardOfferVisualizers[i].gameObject.SetActive(cardOffers.Count > i);
                if (cardOffers.Count > i)
                {
                    // Reset comes before Initialize so that state from the previous display
                    // doesn't carry over.
                    cardOfferVisualizers[i].Reset();
                    cardOfferVisualizers[i].Initialize(cardOffers[i]);
                    cardOfferVisualizers[i].Display();
                }
            }

            // Only the first WildcardOffer is used.
            var wildcardOffer = Products.OfType<WildcardOffer>().FirstOrDefault();

            wildcardOfferVisualizer.gameObject.SetActive(wildcardOffer != null);
            if (wildcardOfferVisualizer != null)
            {
                wildcardOfferVisualizer.Reset();
                wildcardOfferVisualizer.Initialize(wildcardOffer);
                wildcardOfferVisualizer.Display();
            }

            // Depends only on the card offers; a wildcard offer does not hide this text.
            noCardOffersText.gameObject.SetActive(cardOffers.IsEmpty());
        }

        protected override void OnShow()
        {

        }

        protected override void OnHide()
        {
            // Marks card offers as seen, so HasNewItems can return false after the page has been
            // viewed.
            shopService.Reference.UpdateCardOffersSeen();
        }

        public override bool HasNewItems()
        {
            return shopService.Reference.HasNewCardOffersAvailable();
        }

        private void OnDestroy()
        {
            cardOfferLayoutGroup.Clear();
            packOfferLayoutGroup.Clear();
        }
    }
}
