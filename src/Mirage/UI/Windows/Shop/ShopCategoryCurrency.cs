/*
 * Shop page for one currency. The serialized resource type picks the category: the hard currency
 * category when the resource is Gems, and the soft currency category otherwise. OnDisplay moves
 * the product with the largest first reward into a separate best-offer group and lists the rest in
 * the main layout.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Shop;
using Pelsara.UI.Widgets.Generic;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryCurrency : ShopCategoryPage
    {
        #region Properties
        private Resources.Resource resource => resourceType.Resource;
        private bool isHardCurrency => resource is Gems;
        protected override ShopCategory Category => isHardCurrency ? ShopCategory.HardCurrency : ShopCategory.SoftCurrency;
        #endregion

        #region Fields
        [SerializeField]
        private Resources.ResourceType resourceType;
        [SerializeField]
        private ProductVisualizer bestOfferVisualizerPrefab;
        [SerializeField]
        private LayoutGroup bestOfferLayoutGroup;
        [SerializeField]
        private ProductVisualizer visualizerPrefab;
        [SerializeField]
        private LayoutGroup layoutGroup;
        #endregion

        protected override void OnDisplay()
        {
            base.OnDisplay();

            var products = Products.Cast<IProduct>().ToList();
            IProduct best = null;
            var value = 0;

            // Strict comparison keeps the earlier product on ties: amounts 100, 500, 500 pick the
            // second. Because value starts at 0, a product whose first reward is 0 or less never
            // becomes best.
            for (int i = 0; i < products.Count; i++)
            {
                if (products[i].Rewards[0].Amount > value)
                {
                    best = products[i];
                    value = products[i].Rewards[0].Amount;
                }
            }

            // Taking the best product out keeps it from appearing in both groups.
            products.Remove(best);

            bestOfferLayoutGroup.Populate<IProduct, ProductVisualizer>(new List<IProduct>() { best }, bestOfferVisualizerPrefab.gameObject);
            layoutGroup.Populate<IProduct, ProductVisualizer>(products, visualizerPrefab.gameObject);
        }

        protected override void OnShow()
        {

        }

        protected override void OnHide()
        {

        }
        
        private void OnDestroy()
        {
            bestOfferLayoutGroup.Clear();
            layoutGroup.Clear();
        }
    }
}
