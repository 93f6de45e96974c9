/*
 * Popup window that shows how many excess cards of each rarity can be exchanged, and sends the
 * exchange request. Each time it is shown, it sums CurrentExperience per rarity over cards at
 * level 5 or above. Each visualizer then gets that amount and its stone value. Pressing exchange
 * waits once for the server's converted-cards update, then clears that experience locally and
 * shows the reward; the window closes immediately.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Windows;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Mirage.Multiplayer;
using System.Collections.Generic;
using Pelsara.Mirage.Friends;
using Pelsara.Framework.Attributes;

namespace Pelsara.Mirage.UI.Windows.Collection
{
    public class ConvertCardsPopupWindow : Window, IOnWindowInitialized, IOnWindowShow
    {
        ServiceReference<MultiplayerService> multiplayerService = default;
        ServiceReference<ICardCollectionManager> collectionManager = default;
        [SerializeField] PopupWindowSubPrefab popupWindow;
        [SerializeField] TextButtonSubPrefab exchangeButton;
        /// <summary>
        /// Indexed by Rarity: element i receives the totals for (Rarity)i, so the array order must
        /// follow the enum order.
        /// </summary>
        [SerializeField, EnumAsIndex(typeof(Rarity))] ExcessCardsVisualizer[] visualizers;

        IFriendData friendData;

        public static void Show()
        {
            ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();
            windowService.Reference.GetWindow<ConvertCardsPopupWindow>().Open();
        }
        

        public void OnWindowInitialized(Window window)
        {
            popupWindow.Instance.CloseButton.onClick.AddListener(OnCloseClick);
            exchangeButton.Instance.Button.onClick.AddListener(OnExchangeClick);
        }


        public void OnWindowShow()
        {
            // The four rarities start at zero so the += below finds an existing key for each of
            // them.
            Dictionary<Rarity, int> excessCardsByRarity = new Dictionary<Rarity, int>
            {
                {Rarity.Common, 0 },
                {Rarity.Rare, 0 },
                {Rarity.Epic, 0 },
                {Rarity.Legendary, 0 },
            };

            foreach (CollectionCard card in collectionManager.Reference.GetAllCards().Where(c => c.Level >= 5))
            {
                excessCardsByRarity[card.Rarity] += card.CurrentExperience;
            }

            for (int i = 0; i < visualizers.Length; i ++)
            {
                int amount = excessCardsByRarity[(Rarity)i];
                // The stone value is the excess amount times the rarity's conversion rate; for
                // example, 40 excess Rare with a rate of 2 gives 80 stones.
                visualizers[i].Initialize(new ExcessCardsData
                {
                    cardAmount = amount,
                    stoneAmount = amount * GeneralConfig.GetRarityConversionRate((Rarity)i)
                });

                visualizers[i].Display();
            }
        }

        private void OnCloseClick()
        {
            Close();
        }

        private void OnExchangeClick()
        {
            // The one-time listener is registered first, so it is in place before the convert
            // request goes out.
            multiplayerService.Reference.ListenOnce<CardsConvertedListener, UserDataUpdate>().Then(userRewardData =>
            {
                foreach (CollectionCard card in collectionManager.Reference.GetAllCards().Where(c => c.Level >= 5))
                {
                    card.CurrentExperience = 0;
                }

                new ProgressReward(userRewardData, false, false, "").Show();
            });

            multiplayerService.Reference.SendConvertCards();

            Close();
        }
    }
}
