/*
 * Builds the shop's scene objects in code. Category pages and product rows are made as inactive
 * templates under the shared prefab holder. Their serialized references are then wired by
 * overwriting fields from JSON that names objects by instance ID. Each page must exist before its
 * ID is written into a JSON array, so BuildShop creates the pages first and writes the arrays
 * after. Last, the product info window and two main-menu widgets are added beside the shop.
 */
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Shop;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The shop window's scene data: one page prefab per category (main, packs, coins, gems),
        /// the tab prefab, and the product rows, each with its buy button showing the price; the
        /// product info window; on the main menu the shop button's new-offer badge and the free
        /// reward button.
        /// </summary>
        private static ShopWindow BuildShop(ShopWindow shop)
        {
            // The true flag also searches inactive children, and the shop window is built
            // inactive.
            ShopCategoryTabsPanel tabs = shop.GetComponentInChildren<ShopCategoryTabsPanel>(true);
            // Its pages come from prefabs, which make no page ticks.
            JsonUtility.FromJsonOverwrite("{\"useTicks\": false}", tabs.PageView);
            // Moving the tab under the inactive holder makes it a template, not a visible tab.
            Prefab(tabs.GetComponentInChildren<ShopCategoryPageTab>(true));

            ShopCategoryMain main = ShopPage<ShopCategoryMain>("ShopCategoryMain");
            GameObject newProduct = main.transform.Find("newVisualizerPrefab").gameObject;
            // Passing false keeps the row's local position, so it moves out of the page as a
            // template.
            newProduct.transform.SetParent(PrefabHolder().transform, false);
            ProductRow(newProduct.AddComponent<NewProductVisualizer>());

            ShopCategoryCards cards = ShopPage<ShopCategoryCards>("ShopCategoryCards");
            ProductRow(Prefab(cards.transform.Find("packOfferVisualizer").GetComponent<ProductVisualizer>()));
            Transform offers = cards.transform.Find("cardOfferLayoutGroup");
            // Gathers the two slots' references into one JSON array, with a comma before every
            // entry but the first.
            string slots = "";
            for (int i = 0; i < 2; i++)
            {
                GameObject slot = new GameObject("cardOffer" + i, typeof(RectTransform));
                slot.transform.SetParent(offers, false);
                slots += (i > 0 ? ", " : "") + "{\"instanceID\": " + slot.AddComponent<CardOfferVisualizer>().GetInstanceID() + "}";
            }

            // Only the named field is overwritten; the page's other serialized fields keep their
            // values.
            JsonUtility.FromJsonOverwrite("{\"cardOfferVisualizers\": [" + slots + "]}", cards);

            string pages = "";
            // The array takes the pages in this order: main, cards, then the soft and the hard
            // currency page.
            foreach (Component page in new Component[] { main, cards, CurrencyPage("soft"), CurrencyPage("hard") })
            {
                pages += (pages.Length > 0 ? ", " : "") + "{\"instanceID\": " + page.GetInstanceID() + "}";
            }

            JsonUtility.FromJsonOverwrite("{\"pagePrefabPerCategory\": [" + pages + "]}", tabs);
            // The info window is added under the shop's parent, beside it, on the Popup layer, and
            // closes on back.
            CurrencyContentDisplay currency = AddWindow<ProductInfoWindow>(shop.transform.parent.gameObject, "ProductInfoWindow", "Popup", typeof(CloseWindowOnBack))
                .GetComponentInChildren<CurrencyContentDisplay>(true);
            currency.transform.Find("goldDisplay").gameObject.AddComponent<TextMeshProUGUI>();
            currency.transform.Find("gemsDisplay").gameObject.AddComponent<TextMeshProUGUI>();
            // Transform.Find returns null when nothing matches, so MainMenuWindow must already be
            // under the shop's parent.
            Transform menu = shop.transform.parent.Find("MainMenuWindow");
            menu.Find("shopButton").gameObject.AddComponent<UI.Widgets.Generic.ShowOnShopOffer>();
            Child(menu, "freeRewardButton").AddComponent<FreeRewardButton>();
            return shop;
        }

        /// <summary>
        /// The page is made under the inactive holder, so it stays an inactive template.
        /// </summary>
        private static T ShopPage<T>(string name) where T : Component
        {
            GameObject page = new GameObject(name, typeof(RectTransform));
            page.transform.SetParent(PrefabHolder().transform, false);
            return page.AddComponent<T>();
        }

        private static ShopCategoryCurrency CurrencyPage(string resource)
        {
            // For "soft", for example, the page is named "ShopCategoryCurrency-soft".
            ShopCategoryCurrency page = ShopPage<ShopCategoryCurrency>("ShopCategoryCurrency-" + resource);
            // For "soft", this writes {"resourceType": {"resourceId": "soft"}}.
            JsonUtility.FromJsonOverwrite("{\"resourceType\": {\"resourceId\": \"" + resource + "\"}}", page);
            ProductRow(Prefab(page.transform.Find("bestOfferVisualizerPrefab").GetComponent<ProductVisualizer>()));
            ProductRow(Prefab(page.transform.Find("visualizerPrefab").GetComponent<ProductVisualizer>()));
            return page;
        }

        /// <summary>
        /// A product row's buy button, whose button is the row's: it shows the price and buys.
        /// </summary>
        private static void ProductRow(Component row)
        {
            GameObject buy = new GameObject("buyButton", typeof(RectTransform));
            buy.transform.SetParent(row.transform, false);
            BuyButton button = buy.AddComponent<BuyButton>();
            // The row must already have a child named "button". DestroyImmediate removes it at
            // once, before its field is pointed at the new button.
            Object.DestroyImmediate(row.transform.Find("button").gameObject);
            JsonUtility.FromJsonOverwrite("{\"button\": {\"instanceID\": " + button.Button.GetInstanceID() + "}}", row);
        }
    }
}
