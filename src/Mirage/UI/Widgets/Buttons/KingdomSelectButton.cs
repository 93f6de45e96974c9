/*
 * On pointer click, passes this component's inspector-set kingdom to the DeckCreationWindow
 * obtained from the window service.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class KingdomSelectButton : MonoBehaviour, IPointerClickHandler
    {
        private ServiceReference<IWindowService> windowService;
        
        [SerializeField]
        private Kingdom kingdom;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Looks the window up on every click instead of caching it.
            windowService.Reference.GetWindow<DeckCreationWindow>().SetSelectedKingdom(kingdom);
        }
    }
}
