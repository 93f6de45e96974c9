using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The collection and deck windows of the game scene; the collection window holds its
        /// collection panel, the deck creation window a kingdom button for each kingdom.
        /// </summary>
        static partial void AddCollectionWindows(GameObject windows)
        {
            GameObject collectionPanel = new GameObject("CollectionPanel", typeof(RectTransform));
            collectionPanel.transform.SetParent(windows.transform.Find("CollectionWindow"), false);
            collectionPanel.AddComponent<CollectionPanel>();
            AddWindow<CardInfoWindow>(windows, "CardInfoWindow", "Popup", typeof(CloseWindowOnBack));
            AddWindow<ConvertCardsPopupWindow>(windows, "ConvertCardsPopup", "Popup");
            AddWindow<DeckManagementWindow>(windows, "DeckManagementWindow", "Background");
            AddWindow<DeckEditWindow>(windows, "DeckEditWindow", "Background");
            AddWindow<DeckSelectionPopupWindow>(windows, "DeckSelectionPopupWindow", "Popup");
            AddWindow<DeckInfoWindow>(windows, "DeckInfoWindow", "Popup", typeof(CloseWindowOnBack));
            DeckCreationWindow deckCreation = AddWindow<DeckCreationWindow>(windows, "DeckCreationWindow", "Background", typeof(CloseWindowOnBack));
            for (Kingdom kingdom = Kingdom.Neutral; kingdom <= Kingdom.Counter; kingdom++)
            {
                GameObject button = new GameObject(kingdom.ToString(), typeof(RectTransform));
                button.transform.SetParent(deckCreation.transform, false);
                JsonUtility.FromJsonOverwrite("{\"kingdom\": " + (int)kingdom + "}", button.AddComponent<KingdomSelectButton>());
            }
        }
    }
}
