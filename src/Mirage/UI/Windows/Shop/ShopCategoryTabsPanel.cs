/*
 * Builds the shop's paged view: one page for each category prefab, one tab for each page, and tabs
 * that stay in step with the selected page. Show must come before Hide, which removes the
 * selection handler and cleans up the page view.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.UI.Widgets.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Shop
{
    public class ShopCategoryTabsPanel : MonoBehaviour
    {
        #region Class Properties
        public PageView PageView => pageView;
        #endregion

        #region Fields
        [SerializeField]
        private PageView pageView;
        /// <summary>
        /// One prefab per ShopCategory, indexed by the enum value.
        /// </summary>
        [SerializeField]
        [EnumAsIndex(typeof(ShopCategory))]
        public ShopCategoryPage[] pagePrefabPerCategory;

        private ShopCategoryPage[] pages;

        [SerializeField]
        private LayoutGroup tabView;
        [SerializeField]
        private ShopCategoryPageTab tabPrefab;
        #endregion

        #region Public Interface
        public void Show()
        {
            pageView.Initialize();

            // Pages must exist before the tabs, because each tab is bound to one page.
            pages = pageView.CreatePages(pagePrefabPerCategory);

            PopulateTabView();

            pageView.Renderer.OnSelectedPageChanged += OnSelectedPageChanged;

            // Every page is displayed up front, not only the visible one, so each has its product
            // list and badge state.
            for (int i = 0; i < pages.Length; ++i)
            {
                pages[i].Display();
            }
        }

        public void Hide()
        {
            pageView.Renderer.OnSelectedPageChanged -= OnSelectedPageChanged;
            pageView.Cleanup();
        }
        #endregion

        #region PageView
        private void PopulateTabView()
        {
            tabView.Populate<ShopCategoryPage, ShopCategoryPageTab>(pages.ToList(), tabPrefab.gameObject, OnTabCreated, true);
        }

        private void OnTabCreated(ShopCategoryPageTab tab)
        {
            // A click scrolls the page view to the page this tab is bound to.
            tab.OnClick += () =>
            {
                pageView.Renderer.AnimateToPage(tab.Item);
            };
        }

        private void OnSelectedPageChanged(int newSelectedPageIndex)
        {
            // Redraws every tab so the newly active one animates in and the rest animate out.
            tabView.Refresh();
        }
        #endregion
    }
}
