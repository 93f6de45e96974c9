/*
 * On window show, sets the target active when IShopService reports new offers. It is not updated
 * again until the next show.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Shop;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnShopOffer : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<IShopService> shopService; 
        
		[SerializeField]
		private GameObject objectToShow;
		
		public void OnWindowShow()
		{
			objectToShow.SetActive(shopService.Reference.HasNewOffers());
		}
    }
}
