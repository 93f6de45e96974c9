/*
 * Toggles its own GameObject to show whether any filter option in the dropdown sub-prefab covers a
 * card with a stored value below zero. It hides itself on every window show. It recomputes only
 * when the CardCollectionPanel on collectionPanel raises OnPageChanged, and it subscribes to that
 * event once, at window initialization.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.SubPrefab;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Collection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnNewCardsInFilters : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {
        private ServiceReference<ICardCollectionManager> collectionManager;

        [SerializeField]
        private GameObject collectionPanel;

        [SerializeField]
        private DropdownSubprefab filterDropDown;
        
        public void OnWindowInitialized(Window window)
        {
            // The handler is attached to the panel's event, so it still runs while this GameObject
            // is inactive and can turn it back on.
            collectionPanel.GetComponent<CardCollectionPanel>().OnPageChanged += OnPageChanged;
        }

        public void OnWindowShow()
        {
            // Starts hidden each time the window shows, so only a page change can make it visible.
            gameObject.SetActive(false);
        }

        private void OnPageChanged()
        {
            Display();
        }
        
        private void Display()
        {
            bool show = false;
            var allCards = collectionManager.Reference.GetAllCards();
            // For example, with options for kingdoms A and B, where every A card is seen and one B
            // card is not, the check finds the B card and shows the object.
            for (int i = 0; i < filterDropDown.Instance.options.Count; i++)
            {
                FilterOption filterOption = filterDropDown.Instance.options[i] as FilterOption;
                var filteredCards = allCards.Where(c => c.Kingdom == filterOption.filter).ToArray();
            
                foreach (var card in filteredCards)
                {
                    if (DataStorage<string>.GetData(card.CardId, -1) < 0)
                    {
                        show = true;
                        break;
                    }
                }
                // Leaves the outer loop once any option has produced a new card.
                if(show) break;
            }
            
            gameObject.SetActive(show);
        }
    }
}
