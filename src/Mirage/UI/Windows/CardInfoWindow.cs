using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.UI.Windows.Collection;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    /// <summary>
    /// Shows a card at each of its levels in a carousel, with the fuse action on the card; after a
    /// fuse the card is shown again at its new level.
    /// </summary>
    public class CardInfoWindow : Window, IOnWindowInitialized, IOnWindowShow
    {
        [SerializeField]
        private CardInfoCollectionCarousel carousel;
        [SerializeField]
        private UpgradeCardActionGUI upgradeCardAction;

        private CollectionCard card;

        public static void Show(CollectionCard card)
        {
            ServiceReference<IWindowService> windowManager = default;
            var window = windowManager.Reference.GetWindow<CardInfoWindow>();
            window.card = card;
            window.Open();
        }

        public void OnWindowInitialized(Window window)
        {
            upgradeCardAction.OnCardActionCompleted += OnCardActionCompleted;
        }

        public void OnWindowShow()
        {
            carousel.Reset();
            carousel.Card = card;
            carousel.Display();
            upgradeCardAction.Initialize(card);
        }

        private void OnCardActionCompleted(bool success)
        {
            if (success)
            {
                upgradeCardAction.Initialize(card);
            }
        }
    }
}
