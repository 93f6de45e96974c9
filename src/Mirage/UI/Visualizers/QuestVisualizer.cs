/*
 * Draws one quest entry and wires its buttons. OnDisplay maps the quest type to a
 * QuestVisualizerConfigItem, whose colour tints the progress and ticks and whose Background prefab
 * is recreated under layoutRoot on every display. A null quest uses the Empty style and hides
 * contentRoot. Rewards go through rewardVisualizer, which OnInitialize fills and OnReset clears
 * along with all button listeners. Cancelling a quest costs a rewarded video: the cancel button
 * opens a confirmation popup, confirming plays the ad, and only a successful ad cancels the quest
 * through QuestService.
 */
using DG.Tweening;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Promises;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class QuestVisualizer : DataVisualizer<QuestData>
    {
        [SerializeField]
        private Transform layoutRoot;
        [SerializeField]
        private Transform contentRoot;

        [SerializeField]
        private TMPro.TextMeshProUGUI title;
        [SerializeField]
        private TMPro.TextMeshProUGUI description;
        [SerializeField]
        private Image[] difficultyTicks;

        [SerializeField]
        private Image progressSlider;
        [SerializeField]
        private Image progressImage;
        [SerializeField]
        GameObject progressVisuals;
        [SerializeField]
        private TMPro.TextMeshProUGUI progressText;

        [SerializeField]
        private Button claimButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private Button progressCheatButton;

        [SerializeField]
        private CanvasGroup[] masks;

        [SerializeField]
        private RewardCollectionVisualizer rewardVisualizer;

        [SerializeField]
        RewardedVideoAdPlacement adPlacement;

        private Framework.Core.ServiceLocator.ServiceReference<QuestService> questService;
        private Framework.Core.ServiceLocator.ServiceReference<Framework.Localization.ILocalizationService> localization;
        private Framework.Core.ServiceLocator.ServiceReference<IAnalyticsService> analyticsService;
        private Framework.Core.ServiceLocator.ServiceReference<Ads.RewardVideo.IRewardedVideoManager> videoAdManager;
        private Framework.Core.ServiceLocator.ServiceReference<Multiplayer.MultiplayerService> multiplayerService;

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        protected override void OnDisplay()
        {
            gameObject.SetActive(true);

            QuestVisualizerConfigItem itemSettings = null;
            // A null quest becomes EMPTY, which falls to the switch's default branch and the Empty
            // style.
            QuestType questType = Item == null ? QuestType.EMPTY : Item.QuestType;


            switch (questType)
            {
                case QuestType.UNIQUE:
                    itemSettings = QuestVisualizerConfigItem.Unique;
                    break;
                case QuestType.SHORT:
                    itemSettings = QuestVisualizerConfigItem.Simple;
                    break;
                case QuestType.DEFAULT:
                    itemSettings = QuestVisualizerConfigItem.Regular;
                    break;
                case QuestType.LONG:
                    itemSettings = QuestVisualizerConfigItem.Hard;
                    break;
                default:
                    itemSettings = QuestVisualizerConfigItem.Empty;
                    break;
            }

            contentRoot.gameObject.SetActive(Item != null);

            if (Item != null)
            {
                // Title and description are localization keys, upper-cased before lookup; the
                // localized description is a format string whose {0} receives the quest target.
                title.text = localization.Reference.GetString(Item.Title.ToUpper());
                description.text = string.Format(localization.Reference.GetString(Item.Description.ToUpper()), Item.Target);

                // The cheat button appears only in development builds, for quests that are neither
                // claimed nor finished.
                progressCheatButton.gameObject.SetActive(Debug.isDebugBuild && !Item.Granted && Item.Progress < Item.Target);
                if (progressCheatButton.IsActive())
                {
                    // Old listeners are removed before adding, so displaying the same visualizer
                    // again does not stack handlers; the claim and cancel buttons follow the same
                    // pattern.
                    progressCheatButton.RemoveOnClickListeners();
                    progressCheatButton.onClick.AddListener(OnProgressCheatClick);
                }

                // Exactly one of progressVisuals and the claim button is visible: progress shows
                // while unfinished or once claimed, and the claim button shows for a finished but
                // unclaimed quest.
                progressVisuals.gameObject.SetActive(Item.Progress < Item.Target || Item.Granted);
                // The float cast makes 3 of 10 fill 0.3 rather than integer 0; a claimed quest
                // shows an empty bar and the "quests_claimed" text.
                progressSlider.fillAmount = Item.Granted ? 0f : Item.Progress / (float)Item.Target;
                progressImage.color = itemSettings.ProgressColor;
                progressText.text = Item.Granted ? localization.Reference.GetString("quests_claimed") : string.Format("{0} / {1}", Item.Progress, Item.Target);

                for (int i = 0; i < difficultyTicks.Length; i++)
                {
                    // The visible tick count is the quest type's numeric enum value minus two, so
                    // types at or below two show none; ticks are hidden through their parent
                    // object.
                    difficultyTicks[i].transform.parent.gameObject.SetActive(i < (int)questType - 2);
                    difficultyTicks[i].color = itemSettings.ProgressColor;
                }

                claimButton.gameObject.SetActive(Item.Progress >= Item.Target && !Item.Granted);
                claimButton.RemoveOnClickListeners();
                claimButton.onClick.AddListener(OnClaimClick);
                // Re-enabled on each display, because OnClaimClick disables it after sending a
                // claim.
                claimButton.interactable = true;

                for (int i = 0; i < masks.Length; i++)
                {
                    // Claimed quests are dimmed to 40% opacity.
                    masks[i].alpha = Item.Granted ? 0.4f : 1f;
                }

                // Cancelling needs both the quest's permission and a rewarded ad ready for
                // adPlacement; claimed quests never show the button.
                bool canShowCancelButton = Item.CanCancel && videoAdManager.Reference.IsAvailable(adPlacement);
                cancelButton.gameObject.SetActive(canShowCancelButton && !Item.Granted);
                cancelButton.RemoveOnClickListeners();
                cancelButton.onClick.AddListener(OnCancelClick);

                StartCoroutine(CancelButtonRoutine());

                rewardVisualizer.Display();
            }

            // Whatever layoutRoot held is cleared first, and the style background is instantiated
            // even for an empty slot.
            layoutRoot.DestroyAllChildren();
            Instantiate(itemSettings.Background, layoutRoot);
        }

        protected override void OnReset()
        {
            base.OnReset();

            rewardVisualizer.Reset();
            claimButton.RemoveOnClickListeners();
            cancelButton.RemoveOnClickListeners();
            progressCheatButton.RemoveOnClickListeners();
        }

        /// <summary>
        /// Polls once a second while the cancel button is hidden and ends as soon as it is visible.
        /// Visibility is re-checked only when the quest can be cancelled or QuestService's reset
        /// timespan has gone negative. It reads Item, so it expects a non-null quest.
        /// </summary>
        IEnumerator CancelButtonRoutine()
        {
            while (!cancelButton.gameObject.activeSelf)
            {
                if (Item.CanCancel || questService.Reference.GetResetTimespan().TotalSeconds < 0)
                {
                    bool canShowCancelButton = Item.CanCancel && videoAdManager.Reference.IsAvailable(adPlacement);
                    cancelButton.gameObject.SetActive(canShowCancelButton && !Item.Granted);
                }

                yield return new WaitForSeconds(1f);
            }
        }

        private void OnCancelClick()
        {
            // Replaces the popup's first-button callback, so confirming starts the ad flow in
            // OnWatchAd.
            InfoPopupConfigItem.QuestRefreshConfirmation.Data.OverrideButton1Callback(new Action(OnWatchAd)).Show();
        }

        private void OnProgressCheatClick()
        {
            // The server is told which quest to advance by its position in QuestService's quest
            // list, so Item must be an element of that list.
            multiplayerService.Reference.SendCheatMessage(new MessageSendQuestProgress(questService.Reference.QuestData.ToList().IndexOf(Item)));
        }

        private void OnWatchAd()
        {
            // The quest is cancelled only when the ad promise resolves; a rejection shows the ad
            // failure popup instead.
            IPromise promise = videoAdManager.Reference.ShowRewardedVideo(adPlacement)
                .Then(() =>
                {
                    questService.Reference.CancelQuest(Item);
                })
                .Catch(exc =>
                {
                    InfoPopupConfigItem.AdFailure.Data.Show();
                });

            // Analytics and the status window receive the same promise, so both follow the ad's
            // outcome.
            analyticsService.Reference.AdStart(promise, "Reward Video", "Quest Window", "Refresh Quest");
            StatusWindow.Show(promise);
        }

        private void OnClaimClick()
        {
            questService.Reference.CompleteQuest(Item);
            // Blocks repeat claims until the next OnDisplay re-enables the button.
            claimButton.interactable = false;
        }

        protected override void OnInitialize(QuestData item)
        {
            if (Item == null)
            {
                return;
            }
            rewardVisualizer.Initialize(Item.Rewards);
        }

        void OnAdWatched()
        {
            questService.Reference.CancelQuest(Item);
        }
    }
}
