using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// One card of the collection: its levels in the carousel, with the actions on the card.
    /// </summary>
    public class CardInfoWindow : Window
    {
        [SerializeField]
        private CardInfoCollectionCarousel carousel;

        public static void Show(CollectionCard card)
        {
            CardInfoWindow window = Service<IWindowService>.Instance.GetWindow<CardInfoWindow>();
            window.carousel.Card = card;
            window.Open();
        }
    }
}
