/*
 * Base for shop category pages. Each subclass names its ShopCategory, and OnDisplay loads that
 * category's products from the shop service into Products for the subclass to lay out. The tab for
 * the page reads BarIcon, Title and HasNewItems.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.UI.Widgets.Generic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public abstract class ShopCategoryPage : Widgets.Generic.Page
    {
        #region Properties
        protected abstract ShopCategory Category { get; }
        public Sprite BarIcon => barIcon;
        /// <summary>
        /// Title is the enum name; the tab lowercases it to build its localization key.
        /// </summary>
        public string Title => Category.ToString();
        protected List<IProduct> Products { get; private set; }
        #endregion

        #region Fields
        [SerializeField]
        private Sprite barIcon;
        #endregion
        #region References
        private ServiceReference<IShopService> shopService;
        #endregion

        /// <summary>
        /// By default there is no badge; pages that track seen products override this.
        /// </summary>
        public virtual bool HasNewItems()
        {
            return false;
        }

        protected override void OnDisplay()
        {
            // Rebuilt on every display, so subclasses must call this before reading Products.
            Products = shopService.Reference.GetAllProducts().Where(product => product.Category == Category).ToList();
        }

        protected abstract override void OnShow();
        protected abstract override void OnHide();
    }
}
