/*
 * Shows a button that opens the card conversion popup, but only while the collection holds at
 * least one qualifying card. The click listener is added once, when the window initializes.
 * Visibility is recomputed on every window show.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class ConvertCardsButton : MonoBehaviour, IOnWindowInitialized, IOnWindowShow
    {
        private ServiceReference<ICardCollectionManager> collectionManager;
        
        [SerializeField]
        private Button button;
        
        public void OnWindowInitialized(Window window)
        {
            button.onClick.AddListener(OnClick);
        }

        public void OnWindowShow()
        {
            // A card qualifies at level 5 or above with experience above zero. For example, level
            // 5 with 0 experience hides the button, while level 6 with 10 experience shows it.
            gameObject.SetActive(collectionManager.Reference.GetAllCards().Any(c => c.Level >= 5 && c.CurrentExperience > 0));
        }

        private void OnClick()
        {
            ConvertCardsPopupWindow.Show();
        }
    }
}
