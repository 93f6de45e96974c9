/*
 * Runs the shop screen. Opening it picks a starting tab, requests the user's products from the
 * server and holds a status window until they arrive. The category tabs are then shown and
 * scrolled to that tab. Tab changes are stored in activeTabIndex and republished through
 * OnShopTabChangedEvent. Reward and store-item messages from the multiplayer listeners are either
 * queued while gameplay is active or shown as a reward display. After that display the player
 * returns to the shop, to the window stored in windowAfterRewards, or to the main menu.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows.Shop;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Pelsara.Mirage.UI.Windows
{
    public class ShopWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowFocus, IOnWindowHide, IOnBackButtonPressed
    {
        public event Action<int> OnShopTabChangedEvent;

        private int activeTabIndex;

        [SerializeField]
        private TextButtonSubPrefab backButton;

        [SerializeField]
        private ShopCategoryTabsPanel tabsPanel = null;

        private ServiceReference<MultiplayerService> multiplayerService = default(ServiceReference<MultiplayerService>);
        private ServiceReference<IShopService> shopService;
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<Campaign.CampaignService> campaignService;

        /// <summary>
        /// Window to open once a reward display finishes. It is set by ShowAfterRewards or when a
        /// store item arrives, and cleared after use.
        /// </summary>
        private WindowID windowAfterRewards;

        private void DispatchShopPageChangedEvent(int newTabIndex)
        {
            // Skips the invoke when nothing has subscribed.
            if (this.OnShopTabChangedEvent != null)
            {
                this.OnShopTabChangedEvent.Invoke(newTabIndex);
            }
        }

        public int ActiveTabIndex
        {
            get
            {
                return this.activeTabIndex;
            }
        }

        public static void Show(ShopCategory shopCategory)
        {
            var window = new ServiceReference<IWindowService>().Reference.GetWindow<ShopWindow>();

            // The tab index is the category enum's integer value, so the enum order must match the
            // tab order.
            window.activeTabIndex = (int)shopCategory;

            window.Open();
        }

        /// <summary>
        /// Only records the target window and does not open the shop.
        /// </summary>
        public static void ShowAfterRewards(WindowID windowToShow)
        {
            new ServiceReference<IWindowService>().Reference.GetWindow<ShopWindow>().windowAfterRewards = windowToShow;

        }

        /// <summary>
        /// Store-item data held back while the gameplay window is active, filled in
        /// OnReceiveRewards.
        /// </summary>
        public Queue<ReceiveStoreItemData> PendingStoreitemData { get; set; } = new Queue<ReceiveStoreItemData>();

        public static void Show()
        {
            var window = new ServiceReference<IWindowService>().Reference.GetWindow<ShopWindow>();

            // Defaults to tab 1 and switches to tab 0 when new timed products exist.
            window.activeTabIndex = 1;

            if (window.shopService.Reference.HasNewTimedProductsAvailable())
            {
                window.activeTabIndex = 0;
            }

            window.Open();
        }

        public void OnWindowInitialized(Window window)
        {
            // Each listener is bound to whichever OnReceiveRewards overload matches its callback
            // type.
            this.multiplayerService.Reference.GetListener<ReceiveShopItemListener>().AddCallback(this.OnReceiveRewards);
            this.multiplayerService.Reference.GetListener<ReceiveStoreItemListener>().AddCallback(this.OnReceiveRewards);
            this.multiplayerService.Reference.GetListener<ReceiveCardItemListener>().AddCallback(this.OnReceiveRewards);

            this.backButton.Instance.Button.onClick.AddListener(() =>
            {
                // The back button does nothing until the products have arrived and the tabs have a
                // renderer.
                if (this.tabsPanel.PageView.Renderer != null)
                {
                    windowService.Reference.Open(WindowID.MainMenuWindow);
                }
            });
        }

        public void OnWindowShow()
        {
            this.UpdateUserProducts();
        }

        public void OnWindowFocus()
        {
            // Before the products arrive there is no renderer to scroll.
            if (this.tabsPanel.PageView.Renderer == null)
            {
                return;
            }

            // This indexes the renderer's active pages, so activeTabIndex must be below their
            // count.
            this.tabsPanel.PageView.Renderer.AnimateToPage(this.tabsPanel.PageView.Renderer.ActivePages[this.activeTabIndex], true);
        }

        public void OnWindowHide()
        {
            // The renderer may not exist yet, when the products have not arrived; the handler was
            // added, and the tabs shown, in OnUserProductsReceived.
            if (this.tabsPanel.PageView.Renderer != null)
            {
                this.tabsPanel.PageView.Renderer.OnSelectedPageChanged -= this.OnShopTabChanged;
                this.tabsPanel.Hide();
            }
        }

        private void UpdateUserProducts()
        {
            // The tabs stay hidden until OnUserProductsReceived activates them.
            this.tabsPanel.gameObject.SetActive(false);

            Routine.WaitForNumberOfFrames(1, () =>
            {
                // The one-time reply listener is set up before the request is sent below, so the
                // reply cannot arrive unheard. The status window is tied to the promise chained on
                // that listener.
                StatusWindow.Show(multiplayerService.Reference.ListenOnce<ReceiveUserProductsListener>().Then(this.OnUserProductsReceived), true, 0f, true);

                // The start time is stored for analytics and pairs with LoadingEnds when the reply
                // arrives.
                DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);
                multiplayerService.Reference.SendUserProductsRequest();
            });
        }

        private Promises.IPromise OnUserProductsReceived()
        {
            var promise = new Promises.Promise();

            Service<IAnalyticsService>.Instance.LoadingEnds("Shop Offers");
            // After 0.1 s the tabs are shown, scrolled to the active tab and subscribed for
            // changes. The promise resolves only then, so anything chained on it waits for the
            // tabs.
            Routine.WaitForSeconds(0.1f, () =>
            {
                this.tabsPanel.Show();

                this.tabsPanel.PageView.Renderer.AnimateToPage(this.tabsPanel.PageView.Renderer.ActivePages[this.activeTabIndex], true);
                // Added on every products reply and removed in OnWindowHide.
                this.tabsPanel.PageView.Renderer.OnSelectedPageChanged += this.OnShopTabChanged;

                this.tabsPanel.gameObject.SetActive(true);

                promise.Resolve();
            });

            return promise;
        }
        private void OnShopTabChanged(int newTabIndex)
        {
            this.activeTabIndex = newTabIndex;
            this.DispatchShopPageChangedEvent(newTabIndex);
        }
        private void OnReceiveRewards(UserDataUpdate userDataUpdate)
        {
            // Updates that carry no rewards are ignored.
            if (userDataUpdate.Rewards.Count > 0)
            {
                // Captured now, before the reward display changes the shown window, so
                // OnRewardsShown knows whether the shop was open.
                var showSelf = this.gameObject.active;
                var progressReward = new RewardDisplay.ProgressReward(userDataUpdate, false, false, "");
                progressReward.SetReturnToPreviousScreen(false);
                progressReward.Show().Then(() => this.OnRewardsShown(showSelf));
            }
        }

        private void OnReceiveRewards(ReceiveStoreItemData receiveStoreItemData)
        {
            // During gameplay the data is only queued and a promo popup is shown. Which popup
            // appears depends on whether the tutorial campaign is finished.
            if (this.windowService.Reference.GetWindow<GameplayWindow>().isActiveAndEnabled)
            {
                PendingStoreitemData.Enqueue(receiveStoreItemData);
                (!campaignService.Reference.TutorialCampaignFinished() ? InfoPopupConfigItem.PromoPurchase : InfoPopupConfigItem.PromoPurchaseTutorial).Data.Show();
            }
            else
            {
                if (this.windowService.Reference.FocussedWindow is object)
                {
                    // The focused window becomes the return target after the rewards.
                    this.windowAfterRewards = this.windowService.Reference.FocussedWindow.ID;
                }
                // Waits up to 2 seconds for the app to regain focus, then shows the rewards of the
                // contained update.
                StartCoroutine(WaitForApplicationFocus(2, () => this.OnReceiveRewards(receiveStoreItemData.userDataUpdate)));
            }
        }

        private IEnumerator WaitForApplicationFocus(float? maxSeconds = null, Action callback = null)
        {
            var startTime = DateTime.Now;
            var currentTime = 0.0;

            // A null maxSeconds waits for focus with no limit. Elapsed time is wall-clock time
            // measured each frame. With a 2 s limit and the app unfocused, the loop ends on the
            // first check after 2 s, and the callback runs in either case.
            while (!Application.isFocused && (!maxSeconds.HasValue || currentTime < maxSeconds))
            {
                currentTime = (DateTime.Now - startTime).TotalSeconds;

                yield return null;
            }

            callback.Dispatch();
        }

        private void OnRewardsShown(bool showSelf)
        {
            // If we received a reward while being inside this menu, we
            // want to return to the shopWindow
            if (showSelf)
            {
                // Show recomputes the starting tab, so the tab that was open before the reward is
                // not restored.
                Show();
                return;
            }

            // If we received a reward at the end of an objective, we want to furthermore return to the menu after this window has closed.
            if (this.windowAfterRewards != null)
            {
                this.windowService.Reference.Open(this.windowAfterRewards);
                // Cleared so the stored window is used only once.
                this.windowAfterRewards = null;
            }
            else
            {
                // In all other situations, we want to return to the main menu.
                this.windowService.Reference.Open(WindowID.MainMenuWindow);
            }
        }

        public void OnBackButtonPressed()
        {
            // Runs the same handler as the on-screen back button, including its renderer check.
            this.backButton.Instance.Button.onClick.Invoke();
        }
    }
}
