/*
 * Gives each registered window a typed identifier and lets code reach the live window object
 * through it. Static accessors take the shared WindowIDs collection out of EnumRegistry by a fixed
 * key. They then take single WindowID items out of that collection by their own keys, caching each
 * result in a static field once it is non-null. Once a caller has an instance, it asks the window
 * service for the window keyed by that instance, either as IWindow or as a Window subtype the
 * caller chooses. The collection must be registered before any named accessor can return anything
 * but null.
 */
#region Using Statements
using Pelsara.Framework.Enums;
using Pelsara.Framework.Core.ServiceLocator;
#endregion

namespace Pelsara.Framework.UserInterface
{
    /// <summary>
    /// Derives from EnumItem, so each instance is one entry of the WindowIDs collection rather than
    /// a freshly built value. The named static properties below hand out those shared entries, and
    /// window lookups use the instance itself as the key.
    /// </summary>
    public class WindowID : EnumItem
    {
        #region Services
        /// <summary>
        /// Window lookups go through this reference's Reference property on every call. This class
        /// keeps no window of its own, so callers get whatever the service returns at call time.
        /// </summary>
        private ServiceReference<IWindowService> windowService;
        #endregion 
        #region Properties
        /// <summary>
        /// Returns null here, and a subclass can override it to name a layer. Code reading it from
        /// a plain WindowID must be ready for null.
        /// </summary>
        public virtual WindowLayer DefaultWindowLayer
        {
            get { return null; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Passes this identifier to the window service and returns the answer unchanged, typed as
        /// IWindow. Nothing is cached, so two calls can return different windows if the service's
        /// state changes in between.
        /// </summary>
        public IWindow GetWindow()
        {
            return windowService.Reference.GetWindow(this);
        }

        /// <summary>
        /// Does the same lookup as GetWindow but lets the caller name the expected window class.
        /// The constraint limits WindowType to Window or its subclasses, and the service's own
        /// generic GetWindow overload does the typed retrieval.
        /// </summary>
        public WindowType GetWindow<WindowType>() where WindowType : Window
        {
            return windowService.Reference.GetWindow<WindowType>(this);
        }
        #endregion

        #region Static Data
        /// <summary>
        /// Cache for the registry lookup below. It stays null until EnumRegistry.GetEnum returns a
        /// non-null result, and it is shared by every WindowID and every named accessor.
        /// </summary>
        private static WindowIDs values;
        public static WindowIDs Values
        {
            get
            {
                // Looks the collection up only while the cache is empty, so a null result is not
                // remembered. Each later read calls EnumRegistry again until registration has
                // happened, and after that the registry is not consulted again.
                if (values == null)
                {
                    // The explicit cast throws InvalidCastException if the enum registered under
                    // this key is not a WindowIDs. A null result casts to null without error and
                    // leaves the cache empty.
                    values
                        = (WindowIDs)EnumRegistry
                        .GetEnum("91616b841a3ceea4891e7b8bd7b763f1");
                }
                return values;
            }
        }

        /// <summary>
        /// Each named window below pairs a private static cache field with a public static property
        /// that fills it lazily from Values by a fixed item key.
        /// </summary>
        private static WindowID questWindow;
        public static WindowID QuestWindow
        { 
            get
            {
                // The null test on the cache comes first, so once questWindow is set the &&
                // short-circuits and Values is not read again. On a miss, Values is read here and
                // once more in the body. Either read can trigger the registry lookup if that
                // lookup has not yet succeeded.
                if (questWindow == null && Values != null)
                {
                    // The result of GetEnumItem is cast to WindowID. An item of another type under
                    // this key would throw InvalidCastException, while a null result leaves the
                    // cache empty.
                    questWindow = (WindowID)Values.GetEnumItem("f5906750366375245beb52d392327ef6");
                }
                // Returns null when Values is still null or the item lookup came back null.
                // Neither case is cached, so a later read retries both lookups.
                return questWindow;
            }
        }
        private static WindowID infoPopupWindow;
        public static WindowID InfoPopupWindow
        { 
            get
            {
                // Trace: on a first read with Values null, the body is skipped and null is
                // returned. A read after the collection registers finds infoPopupWindow still
                // null, fetches the item and stores it. Every read after that returns the stored
                // item directly.
                if (infoPopupWindow == null && Values != null)
                {
                    infoPopupWindow = (WindowID)Values.GetEnumItem("703271405e0ce6b43a27cd3d83a24519");
                }
                return infoPopupWindow;
            }
        }
        private static WindowID casualDefeatWindow;
        public static WindowID CasualDefeatWindow
        { 
            get
            {
                // The cache is written only here, so no caller can reset it. Once filled, it keeps
                // pointing at the same item for the life of the process, even if the registry
                // contents change later.
                if (casualDefeatWindow == null && Values != null)
                {
                    casualDefeatWindow = (WindowID)Values.GetEnumItem("3b865a70c7664ac47b2badfc12dd409f");
                }
                return casualDefeatWindow;
            }
        }
        private static WindowID campaignDefeatWindow;
        public static WindowID CampaignDefeatWindow
        { 
            get
            {
                // Follows the same lazy pattern as QuestWindow, and only the cache field and the
                // item key differ. When an entry is edited, the field named in the test, the
                // assignment and the return must all be changed together.
                if (campaignDefeatWindow == null && Values != null)
                {
                    campaignDefeatWindow = (WindowID)Values.GetEnumItem("14d8a09000423c544adcfd5cc88d5c01");
                }
                return campaignDefeatWindow;
            }
        }
        private static WindowID rankedVictoryWindow;
        public static WindowID RankedVictoryWindow
        { 
            get
            {
                if (rankedVictoryWindow == null && Values != null)
                {
                    // Each item key is used only by its own accessor here. If two accessors were
                    // given the same key, both would return the same WindowID instance.
                    rankedVictoryWindow = (WindowID)Values.GetEnumItem("2c9e493194b8a461691f221640ec94d0");
                }
                return rankedVictoryWindow;
            }
        }
        private static WindowID deckCreationWindow;
        public static WindowID DeckCreationWindow
        { 
            get
            {
                if (deckCreationWindow == null && Values != null)
                {
                    // If GetEnumItem returns null for this key, this property keeps returning null
                    // and calls GetEnumItem again on every read.
                    deckCreationWindow = (WindowID)Values.GetEnumItem("00add9410fd144237a235cb7ff5f68d8");
                }
                return deckCreationWindow;
            }
        }
        private static WindowID rewardPopupWindow;
        public static WindowID RewardPopupWindow
        { 
            get
            {
                if (rewardPopupWindow == null && Values != null)
                {
                    rewardPopupWindow = (WindowID)Values.GetEnumItem("29bd0471fda646a47900be1acf30144a");
                }
                return rewardPopupWindow;
            }
        }
        private static WindowID gameplayWindow;
        public static WindowID GameplayWindow
        { 
            get
            {
                if (gameplayWindow == null && Values != null)
                {
                    // Check the result for null before calling GetWindow on it, since this getter
                    // yields null whenever either lookup has not produced a value.
                    gameplayWindow = (WindowID)Values.GetEnumItem("977365810d210b94aa63408d9e229230");
                }
                return gameplayWindow;
            }
        }
        private static WindowID battleModeStartWindow;
        public static WindowID BattleModeStartWindow
        { 
            get
            {
                if (battleModeStartWindow == null && Values != null)
                {
                    // The non-null check here goes through the Values getter, not the values
                    // field. A first read of BattleModeStartWindow can therefore trigger the
                    // registry lookup itself.
                    battleModeStartWindow = (WindowID)Values.GetEnumItem("d8b87954c2c4b4fb8be1d2eb242db601");
                }
                return battleModeStartWindow;
            }
        }
        private static WindowID collectionWindow;
        public static WindowID CollectionWindow
        { 
            get
            {
                if (collectionWindow == null && Values != null)
                {
                    // The item key string is passed as is. This accessor does no parsing or
                    // checking of the key and relies on the collection to match it.
                    collectionWindow = (WindowID)Values.GetEnumItem("c905aab5d446af445a5c3f354cd1a821");
                }
                return collectionWindow;
            }
        }
        private static WindowID rankedDefeatWindow;
        public static WindowID RankedDefeatWindow
        { 
            get
            {
                if (rankedDefeatWindow == null && Values != null)
                {
                    rankedDefeatWindow = (WindowID)Values.GetEnumItem("6c54529654fca46789d5a95c34616c85");
                }
                return rankedDefeatWindow;
            }
        }
        private static WindowID deckManagementWindow;
        public static WindowID DeckManagementWindow
        { 
            get
            {
                if (deckManagementWindow == null && Values != null)
                {
                    // Both the cache field and Values are static, so the first successful read by
                    // any caller fills this entry for all callers.
                    deckManagementWindow = (WindowID)Values.GetEnumItem("e4a686771925441ef81fdb7c431a96f3");
                }
                return deckManagementWindow;
            }
        }
        private static WindowID deckSelectionPopupWindow;
        public static WindowID DeckSelectionPopupWindow
        { 
            get
            {
                if (deckSelectionPopupWindow == null && Values != null)
                {
                    deckSelectionPopupWindow = (WindowID)Values.GetEnumItem("502e8348e544a7843b9199a7bc2a6059");
                }
                return deckSelectionPopupWindow;
            }
        }
        private static WindowID mainMenuWindow;
        public static WindowID MainMenuWindow
        { 
            get
            {
                if (mainMenuWindow == null && Values != null)
                {
                    // Only a fetch made while the cache is null reaches this line, because a
                    // non-null cache short-circuits the test above. A null fetch therefore leaves
                    // mainMenuWindow null.
                    mainMenuWindow = (WindowID)Values.GetEnumItem("2e8044584d65e7c449e2fd736de63fac");
                }
                return mainMenuWindow;
            }
        }
        private static WindowID campaignGroupWindow;
        public static WindowID CampaignGroupWindow
        { 
            get
            {
                if (campaignGroupWindow == null && Values != null)
                {
                    campaignGroupWindow = (WindowID)Values.GetEnumItem("ab9e5a6805edf46a28ae0eb6cce7fb2a");
                }
                return campaignGroupWindow;
            }
        }
        private static WindowID cardInfoWindow;
        public static WindowID CardInfoWindow
        { 
            get
            {
                if (cardInfoWindow == null && Values != null)
                {
                    // Reading this accessor never fills any other accessor's cache, even though
                    // all of them share the one Values collection.
                    cardInfoWindow = (WindowID)Values.GetEnumItem("e975172a18d57fd4f93cc0023f515d46");
                }
                return cardInfoWindow;
            }
        }
        private static WindowID deckEditWindow;
        public static WindowID DeckEditWindow
        { 
            get
            {
                if (deckEditWindow == null && Values != null)
                {
                    deckEditWindow = (WindowID)Values.GetEnumItem("77d9079ae0d9a4fd7bca7568c972d706");
                }
                return deckEditWindow;
            }
        }
        private static WindowID ingameMenuWindow;
        public static WindowID IngameMenuWindow
        { 
            get
            {
                if (ingameMenuWindow == null && Values != null)
                {
                    // After the first non-null fetch, this accessor always returns the very same
                    // object, so reference comparisons against it stay stable across reads.
                    ingameMenuWindow = (WindowID)Values.GetEnumItem("afe0d91b3c43a8d45a6f5f4b10df8a4c");
                }
                return ingameMenuWindow;
            }
        }
        private static WindowID casualVictoryWindow;
        public static WindowID CasualVictoryWindow
        { 
            get
            {
                if (casualVictoryWindow == null && Values != null)
                {
                    casualVictoryWindow = (WindowID)Values.GetEnumItem("f932b43b590a7db4dbfe373887713ec1");
                }
                return casualVictoryWindow;
            }
        }
        private static WindowID campaignStageWindow;
        public static WindowID CampaignStageWindow
        { 
            get
            {
                if (campaignStageWindow == null && Values != null)
                {
                    campaignStageWindow = (WindowID)Values.GetEnumItem("41c6663c25a9d73498295e4a2a29df3f");
                }
                return campaignStageWindow;
            }
        }
        private static WindowID deckInfoWindow;
        public static WindowID DeckInfoWindow
        { 
            get
            {
                if (deckInfoWindow == null && Values != null)
                {
                    deckInfoWindow = (WindowID)Values.GetEnumItem("4bb476ac7e2f41a4d80eb9bccd48d15b");
                }
                return deckInfoWindow;
            }
        }
        private static WindowID shopWindow;
        public static WindowID ShopWindow
        { 
            get
            {
                if (shopWindow == null && Values != null)
                {
                    // A WindowID returned here can be followed by ShopWindow.GetWindow() or
                    // GetWindow<T>(). Both hand this cached item to the window service as the
                    // lookup key.
                    shopWindow = (WindowID)Values.GetEnumItem("d42b52ccc62dac04abf9e595e5732e64");
                }
                return shopWindow;
            }
        }
        private static WindowID campaignStartWindow;
        public static WindowID CampaignStartWindow
        { 
            get
            {
                if (campaignStartWindow == null && Values != null)
                {
                    campaignStartWindow = (WindowID)Values.GetEnumItem("d7ad63ec0ab34174e980f92507f4afd8");
                }
                return campaignStartWindow;
            }
        }
        private static WindowID matchmakingWindow;
        public static WindowID MatchmakingWindow
        { 
            get
            {
                if (matchmakingWindow == null && Values != null)
                {
                    matchmakingWindow = (WindowID)Values.GetEnumItem("8b62ce9dd5a84764fadf54b0a5fb3c54");
                }
                return matchmakingWindow;
            }
        }
        private static WindowID detailedCardPopupWindow;
        public static WindowID DetailedCardPopupWindow
        { 
            get
            {
                if (detailedCardPopupWindow == null && Values != null)
                {
                    detailedCardPopupWindow = (WindowID)Values.GetEnumItem("36e6e2febc420034fb786e5fc3f19798");
                }
                return detailedCardPopupWindow;
            }
        }
        private static WindowID campaignVictoryWindow;
        public static WindowID CampaignVictoryWindow
        { 
            get
            {
                if (campaignVictoryWindow == null && Values != null)
                {
                    // Nothing in the code ties the property name to the item the key selects. The
                    // key and the registered collection alone decide which window this returns.
                    campaignVictoryWindow = (WindowID)Values.GetEnumItem("244a930f5aaa19b43a1140fdfce14fd7");
                }
                return campaignVictoryWindow;
            }
        }
        private static WindowID statusWindow;
        public static WindowID StatusWindow
        { 
            get
            {
                if (statusWindow == null && Values != null)
                {
                    statusWindow = (WindowID)Values.GetEnumItem("88aa0a206eb3f9446bb6fc6f7e34b9ce");
                }
                return statusWindow;
            }
        }
        private static WindowID tutorialWindow;
        public static WindowID TutorialWindow
        { 
            get
            {
                if (tutorialWindow == null && Values != null)
                {
                    tutorialWindow = (WindowID)Values.GetEnumItem("5aa2dc69de24841518fdfe9b56a7dce3");
                }
                return tutorialWindow;
            }
        }
        private static WindowID rewardDisplayWindow;
        public static WindowID RewardDisplayWindow
        { 
            get
            {
                if (rewardDisplayWindow == null && Values != null)
                {
                    rewardDisplayWindow = (WindowID)Values.GetEnumItem("37fc7755425375f4494a5ba4e9a33d88");
                }
                return rewardDisplayWindow;
            }
        }
        private static WindowID optionsWindow;
        public static WindowID OptionsWindow
        { 
            get
            {
                if (optionsWindow == null && Values != null)
                {
                    optionsWindow = (WindowID)Values.GetEnumItem("d2df2f3156a39d34bb7841ad291b97ae");
                }
                return optionsWindow;
            }
        }
        private static WindowID rankRewardsPopupWindow;
        public static WindowID RankRewardsPopupWindow
        { 
            get
            {
                if (rankRewardsPopupWindow == null && Values != null)
                {
                    rankRewardsPopupWindow = (WindowID)Values.GetEnumItem("a3e08b162bc7d524697460ae7ac6e3c0");
                }
                return rankRewardsPopupWindow;
            }
        }
        private static WindowID creditsWindow;
        public static WindowID CreditsWindow
        { 
            get
            {
                if (creditsWindow == null && Values != null)
                {
                    // The order of the accessors in this class has no effect on lookups. Each one
                    // depends only on Values and its own key.
                    creditsWindow = (WindowID)Values.GetEnumItem("4cf94237f20197f4299d88d6609d405a");
                }
                return creditsWindow;
            }
        }
        private static WindowID feedbackWindow;
        public static WindowID FeedbackWindow
        { 
            get
            {
                if (feedbackWindow == null && Values != null)
                {
                    feedbackWindow = (WindowID)Values.GetEnumItem("9f51c072749b24ec99b118058d63f01e");
                }
                return feedbackWindow;
            }
        }
        private static WindowID rewardReceivedWindow;
        public static WindowID RewardReceivedWindow
        { 
            get
            {
                if (rewardReceivedWindow == null && Values != null)
                {
                    rewardReceivedWindow = (WindowID)Values.GetEnumItem("4486438c82139e645b8cebe3552bf96f");
                }
                return rewardReceivedWindow;
            }
        }
        private static WindowID friendsWindow;
        public static WindowID FriendsWindow
        { 
            get
            {
                if (friendsWindow == null && Values != null)
                {
                    friendsWindow = (WindowID)Values.GetEnumItem("3b4b150df6c6fb14cb2488b3d64c31c4");
                }
                return friendsWindow;
            }
        }
        private static WindowID friendSearchPopupWindow;
        public static WindowID FriendSearchPopupWindow
        { 
            get
            {
                if (friendSearchPopupWindow == null && Values != null)
                {
                    // The cast lets this accessor return a WindowID directly. Callers that need a
                    // subtype must cast the result again themselves.
                    friendSearchPopupWindow = (WindowID)Values.GetEnumItem("afae30a7b9a001749a35f5e4f45d6e81");
                }
                return friendSearchPopupWindow;
            }
        }
        private static WindowID convertCardsPopup;
        public static WindowID ConvertCardsPopup
        { 
            get
            {
                if (convertCardsPopup == null && Values != null)
                {
                    convertCardsPopup = (WindowID)Values.GetEnumItem("9ffb45e5af21191499ad41d8b6df7eae");
                }
                return convertCardsPopup;
            }
        }
        private static WindowID contentAdd;
        public static WindowID ContentAdd
        { 
            get
            {
                if (contentAdd == null && Values != null)
                {
                    // Works like the accessors above even though its name lacks the Window suffix.
                    // It still yields a WindowID that GetWindow can resolve.
                    contentAdd = (WindowID)Values.GetEnumItem("0db9eafd5c861b84cae5d7366f845a47");
                }
                return contentAdd;
            }
        }
        private static WindowID cursorWindow;
        public static WindowID CursorWindow
        { 
            get
            {
                if (cursorWindow == null && Values != null)
                {
                    cursorWindow = (WindowID)Values.GetEnumItem("966be5926b55c634a86eebe50bf08cd6");
                }
                return cursorWindow;
            }
        }
        private static WindowID accountSelectionWindow;
        public static WindowID AccountSelectionWindow
        { 
            get
            {
                if (accountSelectionWindow == null && Values != null)
                {
                    accountSelectionWindow = (WindowID)Values.GetEnumItem("9c8f69993959f5c4191eff034d5c2e0e");
                }
                return accountSelectionWindow;
            }
        }
        private static WindowID adBlockerPopupWindow;
        public static WindowID AdBlockerPopupWindow
        { 
            get
            {
                if (adBlockerPopupWindow == null && Values != null)
                {
                    adBlockerPopupWindow = (WindowID)Values.GetEnumItem("761ef472f85a00f459021df8d2100a43");
                }
                return adBlockerPopupWindow;
            }
        }
        private static WindowID splashWindow;
        public static WindowID SplashWindow
        { 
            get
            {
                if (splashWindow == null && Values != null)
                {
                    // Returns null if read before WindowIDs is registered in EnumRegistry. Code
                    // that reads it early in start-up must either run after that registration or
                    // handle null.
                    splashWindow = (WindowID)Values.GetEnumItem("8bf7896e250db5d44ac92dd228097360");
                }
                return splashWindow;
            }
        }
        private static WindowID updateMessageWindow;
        public static WindowID UpdateMessageWindow
        { 
            get
            {
                if (updateMessageWindow == null && Values != null)
                {
                    updateMessageWindow = (WindowID)Values.GetEnumItem("b7a81461807500341a29c684d78013d8");
                }
                return updateMessageWindow;
            }
        }
        private static WindowID donkeyKongOverlay;
        public static WindowID DonkeyKongOverlay
        { 
            get
            {
                if (donkeyKongOverlay == null && Values != null)
                {
                    donkeyKongOverlay = (WindowID)Values.GetEnumItem("318469328e50cd245a4866dafd3023e7");
                }
                return donkeyKongOverlay;
            }
        }
        private static WindowID pendingPurchaseWindow;
        public static WindowID PendingPurchaseWindow
        { 
            get
            {
                if (pendingPurchaseWindow == null && Values != null)
                {
                    pendingPurchaseWindow = (WindowID)Values.GetEnumItem("09c42e50f652d4ec2a8b27115e43cab8");
                }
                return pendingPurchaseWindow;
            }
        }
        private static WindowID gameplayOptionsWindow;
        public static WindowID GameplayOptionsWindow
        { 
            get
            {
                if (gameplayOptionsWindow == null && Values != null)
                {
                    // This is the last named accessor. To add a window, copy this
                    // field-and-property pair, give it a fresh cache field, and use the new item's
                    // key.
                    gameplayOptionsWindow = (WindowID)Values.GetEnumItem("8bab156d41121754e8e7e89f508b476d");
                }
                return gameplayOptionsWindow;
            }
        }
        #endregion
    }
}
