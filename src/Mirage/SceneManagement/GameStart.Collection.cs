/*
 * Builds the collection and deck-editing part of the scene's window tree. It first makes sure the
 * resolution and cursor services exist, then fills the collection window, then adds the card info,
 * convert, deck management, deck edit, deck selection, deck info and deck creation windows.
 * Serialized fields are written through JsonUtility.FromJsonOverwrite, which changes only the
 * fields named in the JSON, and object references are written as {"instanceID": n}. Row turns a
 * placeholder child into an inactive list template, Link swaps a placeholder child for a reference
 * to a real object, and Place parents and positions a panel.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Cursor;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The collection filters' kingdoms (neutral cards have none) and sort orders (CardElement
        /// Cost, Name, Type, Speed, Power, Level).
        /// </summary>
        private const string CollectionOptions = "{\"filterOptions\": [{\"key\": \"kingdom_neutral\", \"filter\": -1}, {\"key\": \"kingdom_swarm\", \"filter\": 1}, "
            + "{\"key\": \"kingdom_preservation\", \"filter\": 2}, {\"key\": \"kingdom_besiege\", \"filter\": 3}, {\"key\": \"kingdom_counter\", \"filter\": 4}], "
            + "\"sortingOptions\": [{\"key\": \"sort_cost\", \"sortBy\": 2}, {\"key\": \"sort_name\", \"sortBy\": 1}, {\"key\": \"sort_type\", \"sortBy\": 3}, {\"key\": \"sort_speed\", \"sortBy\": 4}, {\"key\": \"sort_power\", \"sortBy\": 5}, {\"key\": \"sort_level\", \"sortBy\": 6}]}";

        /// <summary>
        /// The collection and deck windows of the game scene, laid out on the 1920x1080 screen as
        /// the deck editor's drop test reads it: the collection above, the deck below 40% of the
        /// height. The collection window holds its collection panel (six cards a page), its page
        /// buttons and the convert button, the deck creation window a kingdom button for each
        /// kingdom a deck can take. A list's row is an inactive child.
        /// </summary>
        static partial void AddCollectionWindows(GameObject windows)
        {
            // A ResolutionService registered earlier, such as by the splash scene's options
            // services, is kept; only when none exists is a persistent one made here, so no second
            // one is created.
            if (Service<ResolutionService>.Instance == null)
            {
                Service<ResolutionService>.Register(Persistent(new GameObject("ResolutionService")).AddComponent<ResolutionService>(), true);
            }

            // The same guard for the cursor service, which is a plain object rather than a
            // component.
            if (Service<CursorService>.Instance == null)
            {
                Service<CursorService>.Register(new CursorService(), true);
            }

            Transform collectionWindow = windows.transform.Find("CollectionWindow");
            // Placed at local (960, 600) in the collection window, above the deck's 40% line: 0.4
            // × 1080 = 432.
            CollectionPanel collection = Place(new GameObject("CollectionPanel", typeof(RectTransform)), collectionWindow, 960, 600).AddComponent<CollectionPanel>();
            Row<CollectionCardVisualizer>(collection, "prefabObject");
            // Filters and sort orders come first; the next overwrite names only the page size and
            // columns, so the options written here stay.
            JsonUtility.FromJsonOverwrite(CollectionOptions, collection);
            // Six cards in three columns make two rows a page.
            JsonUtility.FromJsonOverwrite("{\"maxCardsPerPage\": 6, \"numberOfColumns\": 3}", collection);
            foreach (string direction in new[] { "Next", "Previous" })
            {
                ChangePageOnClick pageButton = new GameObject(direction + "Page", typeof(RectTransform)).AddComponent<ChangePageOnClick>();
                pageButton.transform.SetParent(collectionWindow, false);
                // Next writes direction 0 and Previous writes 1.
                JsonUtility.FromJsonOverwrite("{\"direction\": " + (direction == "Next" ? 0 : 1) + "}", pageButton);
                // The new button has no child named collectionPanel, so Link only writes the
                // reference.
                Link(pageButton, "collectionPanel", collection);
            }

            new GameObject("ConvertCardsButton", typeof(RectTransform), typeof(ConvertCardsButton)).transform.SetParent(collectionWindow, false);

            CardInfoWindow cardInfo = AddWindow<CardInfoWindow>(windows, "CardInfoWindow", "Popup", typeof(CloseWindowOnBack));
            // Searched with includeInactive true, so the carousel and the upgrade panel are found
            // even while their objects are inactive.
            CardInfoCollectionCarousel carousel = cardInfo.GetComponentInChildren<CardInfoCollectionCarousel>(true);
            Row<CardInfoCardVisualizer>(carousel, "prefabObject");
            UpgradeCardActionGUI upgrade = cardInfo.GetComponentInChildren<UpgradeCardActionGUI>(true);
            Link(upgrade, "cardInfoWindow", cardInfo);
            Link(upgrade, "carousel", carousel);
            // Every cost display under the upgrade panel, inactive ones too, gets its amount text
            // and a new icon Image. The icon is linked before it is parented, because Link
            // destroys the child named icon, and that child could otherwise be the new icon
            // itself.
            foreach (SingleCostDisplayGUI cost in upgrade.GetComponentsInChildren<SingleCostDisplayGUI>(true))
            {
                Texts(cost, "amountText");
                Image icon = new GameObject("icon", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
                Link(cost, "icon", icon);
                icon.transform.SetParent(cost.transform, false);
            }
            // Only the display at this path gets this value; the other cost displays keep what the
            // serializer left.
            JsonUtility.FromJsonOverwrite("{\"currenctyType\": 1}", upgrade.transform.Find("popupCardActionCostGUI/wildcardCostDisplayGUI").GetComponent<SingleCostDisplayGUI>());

            ConvertCardsPopupWindow convert = AddWindow<ConvertCardsPopupWindow>(windows, "ConvertCardsPopup", "Popup");
            // Collects the four visualizers as a JSON list of {"instanceID": n} entries, in the
            // order Common, Rare, Epic, Legendary.
            string rarities = "";
            foreach (string rarity in new[] { "Common", "Rare", "Epic", "Legendary" })
            {
                ExcessCardsVisualizer excess = new GameObject(rarity, typeof(RectTransform)).AddComponent<ExcessCardsVisualizer>();
                excess.transform.SetParent(convert.transform, false);
                Texts(excess, "cardAmountLabel", "stoneAmountLabel");
                // A separator goes before every entry but the first.
                rarities += (rarities.Length > 0 ? ", " : "") + "{\"instanceID\": " + excess.GetInstanceID() + "}";
            }
            // The window's visualizers array takes the four in that same order.
            JsonUtility.FromJsonOverwrite("{\"visualizers\": [" + rarities + "]}", convert);

            DeckManagementWindow management = AddWindow<DeckManagementWindow>(windows, "DeckManagementWindow", "Background");
            Row<DeckButtonVisualizer>(management, "deckDisplayController");
            // The placeholder deck display starts hidden.
            management.transform.Find("deckDisplayPlaceholder").gameObject.SetActive(false);

            DeckEditWindow edit = AddWindow<DeckEditWindow>(windows, "DeckEditWindow", "Background");
            // With a null parent, Place leaves the panel where it is inside the deck edit window
            // and only moves it, here to (960, 700), above the 432 line.
            DeckEditCollectionPanel cards = Place(edit.transform.Find("cardsPanel").gameObject, null, 960, 700).GetComponent<DeckEditCollectionPanel>();
            Row<DeckEditCollectionCard>(cards, "prefabObject");
            // The deck edit panel takes the same filters and sort orders as the collection, but
            // not the collection's page size.
            JsonUtility.FromJsonOverwrite(CollectionOptions, cards);
            // The deck panel sits at y = 200, below 0.4 × 1080 = 432, so the drop test reads cards
            // dropped there as going into the deck.
            ConstructDeckPanel deck = Place(edit.transform.Find("constructDeckPanel").gameObject, null, 960, 200).GetComponent<ConstructDeckPanel>();
            Row<DeckCardVisualizer>(deck, "prefabObject");
            // The slot preview and the save overlay start hidden.
            deck.transform.Find("slotPreview").gameObject.SetActive(false);
            edit.transform.Find("saveOverlay").gameObject.SetActive(false);

            AddWindow<DeckSelectionPopupWindow>(windows, "DeckSelectionPopupWindow", "Popup");
            AddWindow<DeckInfoWindow>(windows, "DeckInfoWindow", "Popup", typeof(CloseWindowOnBack));
            DeckCreationWindow deckCreation = AddWindow<DeckCreationWindow>(windows, "DeckCreationWindow", "Background", typeof(CloseWindowOnBack));
            // One button for each Kingdom value from Swarm up to Counter, stepping the enum as an
            // integer. Each button is named after the value, and its kingdom field takes the
            // value's integer.
            for (Kingdom kingdom = Kingdom.Swarm; kingdom <= Kingdom.Counter; kingdom++)
            {
                GameObject button = new GameObject(kingdom.ToString(), typeof(RectTransform));
                button.transform.SetParent(deckCreation.transform, false);
                JsonUtility.FromJsonOverwrite("{\"kingdom\": " + (int)kingdom + "}", button.AddComponent<KingdomSelectButton>());
            }
        }

        /// <summary>
        /// Parents the panel only when a parent is given, with worldPositionStays false so the
        /// local layout is kept, then sets the local position with z at 0. It returns the same
        /// object so the call can chain into GetComponent or AddComponent.
        /// </summary>
        private static GameObject Place(GameObject panel, Transform parent, float x, float y)
        {
            if (parent != null)
            {
                panel.transform.SetParent(parent, false);
            }

            panel.transform.localPosition = new Vector3(x, y, 0f);
            return panel;
        }

        /// <summary>
        /// The row a list clones: the serializer's placeholder child of that field, inactive, with
        /// its visualizer; its cards are the board's card visuals.
        /// </summary>
        private static void Row<T>(Component owner, string field) where T : Component
        {
            // The template is found by the field's name; without such a child, Find returns null
            // and the call throws.
            GameObject row = owner.transform.Find(field).gameObject;
            // Deactivated before the visualizer is added, so the template never shows as a row and
            // the added component does not wake on it.
            row.SetActive(false);
            row.AddComponent<T>();
            // Each card sub-prefab under the template, inactive ones too, points at the board's
            // CardVisuals prefab, which is loaded from Resources once per card.
            foreach (CardVisualsSubPrefab card in row.GetComponentsInChildren<CardVisualsSubPrefab>(true))
            {
                Link(card, "prefab", UnityEngine.Resources.Load<CardVisuals>("Prefabs/Board/CardVisuals"));
            }
        }

        /// <summary>
        /// A reference to another object of the scene in place of the serializer's placeholder.
        /// </summary>
        private static void Link(Component owner, string field, Object target)
        {
            // The placeholder is destroyed immediately rather than at frame end, so a later Find
            // for the same name during this build no longer returns it.
            Transform placeholder = owner.transform.Find(field);
            if (placeholder != null)
            {
                Object.DestroyImmediate(placeholder.gameObject);
            }

            // Writes {"field": {"instanceID": id}} into the owner; its other fields stay as they
            // were.
            JsonUtility.FromJsonOverwrite("{\"" + field + "\": {\"instanceID\": " + target.GetInstanceID() + "}}", owner);
        }
    }
}
