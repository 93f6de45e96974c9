/*
 * One frame after being enabled, decides whether its target shows. It maps its parent's sibling
 * index to a filter option and checks the cards of that option's kingdom for a stored value below
 * zero.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.UI.Windows.Collection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnNewCardsInFilter : MonoBehaviour
    {
        private ServiceReference<ICardCollectionManager> collectionManager;

        [SerializeField]
        private TMP_Dropdown filterDropDown;
        
        [SerializeField]
        private GameObject objectToShow;

        void OnEnable()
        {
            // Display runs one frame after enabling, not during OnEnable.
            Routine.WaitForNumberOfFrames(1, Display);
        }
        
        private void Display()
        {
            bool show = false;
            var allCards = collectionManager.Reference.GetAllCards();
            // Subtracts one. For example, a parent at sibling index 3 maps to option 2, while
            // index 0 gives -1 and leaves the target hidden.
            int index = gameObject.transform.parent.GetSiblingIndex()-1;
            if (index >= 0)
            {
                // filter is compared with each card's Kingdom to pick the cards to check.
                FilterOption filterOption = filterDropDown.options[index] as FilterOption;
                var filteredCards = allCards.Where(c => c.Kingdom == filterOption.filter).ToArray();
            
                foreach (var card in filteredCards)
                {
                    if (DataStorage<string>.GetData(card.CardId, -1) < 0)
                    {
                        show = true;
                        break;
                    }
                }
            }
            

            objectToShow.SetActive(show);
        }
    }
}
