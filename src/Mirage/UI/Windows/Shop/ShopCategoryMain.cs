/*
 * Main shop page with two sections: limited offers and a regular list, both drawn as
 * NewProductVisualizer instances from one prefab. Hiding the page marks timed products as seen,
 * and HasNewItems asks the shop service whether unseen timed products exist.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Shop;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using Pelsara.UI.Widgets.Generic;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryMain : ShopCategoryPage
    {
        #region Properties
        protected override ShopCategory Category => ShopCategory.Main;
        #endregion

        #region Fields
        [SerializeField]
        private GameObject newVisualizerPrefab;
        [SerializeField]
        private LayoutGroup layoutGroup;
        [SerializeField]
        private LayoutGroup limitedOfferLayoutGroup;
        #endregion

        #region References
        private ServiceReference<IShopService> shopService;
        #endregion

        protected override void OnDisplay()
        {
            base.OnDisplay();

            var products = new List<IProduct>();
            var limitedOfferProducts = new List<IProduct>();

            for (int i = 0; i < Products.Count; i++)
            {
                // Limited products and every non-consumable go to the limited section; only
                // unlimited consumables reach the regular list. For example, an unlimited
                // non-consumable still lands in the limited section.
                if (Products[i].Limited || Products[i].ProductType != ProductType.Consumable)
                {
                    limitedOfferProducts.Add(Products[i]);
                }
                else
                {
                    products.Add(Products[i]);
                }
            }

            // The limited section is hidden when it has no products, so no empty block shows.
            if (limitedOfferProducts.Count > 0)
            {
                limitedOfferLayoutGroup.Populate<IProduct, NewProductVisualizer>(limitedOfferProducts, newVisualizerPrefab);
                limitedOfferLayoutGroup.gameObject.SetActive(true);
            }
            else
            {
                limitedOfferLayoutGroup.gameObject.SetActive(false);
            }

            layoutGroup.Populate<IProduct, NewProductVisualizer>(products, newVisualizerPrefab);
        }

        protected override void OnHide()
        {
            // Marks timed products as seen once the page is left, so the tab badge can clear.
            shopService.Reference.UpdateTimedProductsSeen();
        }

        protected override void OnShow()
        {

        }

        public override bool HasNewItems()
        {
            return shopService.Reference.HasNewTimedProductsAvailable();
        }

        private void OnDestroy()
        {
            // Clears both groups when the page is destroyed.
            layoutGroup.Clear();
            limitedOfferLayoutGroup.Clear();
        }
    }
}
