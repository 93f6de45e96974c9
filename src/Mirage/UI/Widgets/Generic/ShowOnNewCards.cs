/*
 * On window show, activates the target when any card in the collection reads a value below zero
 * from DataStorage under its card id. The check is not rerun while the window stays open.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Data;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnNewCards : MonoBehaviour, IOnWindowShow
    {
        private ServiceReference<ICardCollectionManager> collectionManager;

		[SerializeField]
		private GameObject objectToShow;
		
		public void OnWindowShow()
		{
            bool show = false;

            foreach (var card in collectionManager.Reference.GetAllCards())
            {
                // GetData receives -1 as its second argument. Any result below zero marks the card
                // as new.
                if (DataStorage<string>.GetData(card.CardId, -1) < 0)
                {
                    show = true;
                    break;
                }
            }

            objectToShow.SetActive(show);
		}
    }
}
