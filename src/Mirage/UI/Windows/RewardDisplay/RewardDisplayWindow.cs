/*
 * Plays a sequence of reward screens in this window and reports completion through a promise. Show
 * closes any tutorial and runs DisplayRewardsEnumerator. That routine opens the window, shows a
 * chest first when needed, then runs the GUI assigned to each reward's RewardType until the GUI
 * ends or the player skips. The skipped flag, set by the skip button or by the back button while
 * the skip button is visible, stops the current routine and all remaining rewards. Finally the
 * last GUI and any chest are hidden, the window closes and the previously focused window may be
 * reopened.
 */
using System.Collections;
using System.Linq;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Promises;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class RewardDisplayWindow : Window, IOnBackButtonPressed
    {
        /// <summary>
        /// One GUI per RewardType, indexed by the enum's integer value.
        /// </summary>
        [SerializeField]
        [EnumAsIndex(typeof(RewardType))]
        private BaseRewardGUI[] rewardGuis;

        [SerializeField]
        private ChestRewardGUI chestRewardGui;

        [SerializeField]
        private TextButtonSubPrefab upgradeButton;

        [SerializeField]
        private TextButtonSubPrefab skipButton;

        [SerializeField]
        private TextMeshPro[] newLabels;

        private IWindow previousWindow;

        private ServiceReference<ICardConfigManager> cardConfigService = new ServiceReference<ICardConfigManager>();

        private bool displayingReward;

        private bool skipped;

        public IPromise Show(ProgressReward progressReward)
        {
            upgradeButton.gameObject.SetActive(false);
            skipButton.gameObject.SetActive(false);
            TutorialWindow window = windowService.Reference.GetWindow<TutorialWindow>();
            window.CloseCurrentTutorial();
            window.Close();
            return Promise.Routine(DisplayRewardsEnumerator(progressReward));
        }

        private IEnumerator DisplayRewardsEnumerator(ProgressReward progressReward)
        {
            // Captured before opening so it can be reopened at the end when ReturnToPreviousScreen
            // is set.
            previousWindow = windowService.Reference.FocussedWindow;
            yield return null;
            Open();
            displayingReward = true;
            skipped = false;
            skipButton.gameObject.SetActive(value: false);
            skipButton.Instance.Button.onClick.AddListener(delegate
            {
                skipped = true;
                skipButton.gameObject.SetActive(value: false);
            });
            RewardContext rewardContext = RewardContext.Default;
            // Any context containing season switches to the chest flow; a null or empty context
            // stays Default.
            if (!string.IsNullOrEmpty(progressReward.Context) && progressReward.Context.Contains("season"))
            {
                rewardContext = RewardContext.Chest;
            }
            bool isChest = rewardContext == RewardContext.Chest;
            if (isChest)
            {
                chestRewardGui.gameObject.SetActive(value: true);
                yield return chestRewardGui.ShowAndWaitForOpen(progressReward.Context);
            }
            BaseRewardGUI currentRewardGUI = null;
            BaseRewardGUI newRewardGUI = null;
            int i = 0;
            // When one GUI handles consecutive rewards it stays active and is only hidden and set
            // up again; the object swap below happens only when the GUI changes.
            while (i < progressReward.Rewards.Count && !skipped)
            {
                if (newRewardGUI != null)
                {
                    // The previous reward's hide routine finishes before the next reward is set up
                    // on the GUI.
                    yield return newRewardGUI.HideEnumerator();
                }
                Reward currentReward = progressReward.Rewards[i];
                currentRewardGUI = newRewardGUI;
                newRewardGUI = GetDisplayForRewardType(currentReward.RewardType);
                if (newRewardGUI != currentRewardGUI)
                {
                    if (currentRewardGUI != null)
                    {
                        currentRewardGUI.gameObject.SetActive(value: false);
                    }
                    newRewardGUI.gameObject.SetActive(value: true);
                }
                newRewardGUI.SetContext(rewardContext, isChest ? chestRewardGui.Controller : null);
                newRewardGUI.Setup(currentReward);
                // The skip button appears for a pack with more than 12 items, a card list with
                // more than 12 cards, or any sequence of more than 20 rewards. It stays visible
                // until it is pressed.
                if (currentReward is PackReward && (currentReward as PackReward).Content.Count > 12)
                {
                    skipButton.gameObject.SetActive(value: true);
                }
                else if (currentReward is CardRewardList && (currentReward as CardRewardList).CardRewards.Count > 12)
                {
                    skipButton.gameObject.SetActive(value: true);
                }
                else if (progressReward.Rewards.Count > 20)
                {
                    skipButton.gameObject.SetActive(value: true);
                }
                if (isChest)
                {
                    yield return chestRewardGui.ReactToGUI(newRewardGUI);
                }
                Routine rewardRoutine = Routine.Start(newRewardGUI.ShowEnumerator());
                // Polling every frame lets a skip interrupt a show routine partway; the routine is
                // killed only if it has not already ended.
                while (!rewardRoutine.Ended && !skipped)
                {
                    yield return null;
                }
                if (!rewardRoutine.Ended)
                {
                    rewardRoutine.Kill();
                }
                int num = i;
                i = num + 1;
            }
            // Outside a chest the last hide is awaited in full. Inside one it is only started and
            // given 0.5 seconds before the chest hides.
            if (newRewardGUI != null && !isChest)
            {
                yield return newRewardGUI.StartHideEnumerator();
            }
            if (isChest)
            {
                if (newRewardGUI != null)
                {
                    newRewardGUI.StartHideEnumerator();
                    yield return new WaitForSeconds(0.5f);
                }
                yield return chestRewardGui.HideEnumerator();
                chestRewardGui.gameObject.SetActive(value: false);
            }
            if (newRewardGUI != null)
            {
                newRewardGUI.gameObject.SetActive(value: false);
            }
            // Clears the skip listener so the next Show does not stack another one.
            skipButton.Instance.Button.onClick.RemoveAllListeners();
            displayingReward = false;
            Close();
            Debug.Log("ReturnToPreviousScreen = " + progressReward.ReturnToPreviousScreen + "      previousWindow = " + previousWindow);
            if (progressReward.ReturnToPreviousScreen && previousWindow != null)
            {
                windowService.Reference.Open(previousWindow);
            }
        }

        private BaseRewardGUI GetDisplayForRewardType(RewardType rewardType)
        {
            int num = (int)rewardType;
            // Returns null for a RewardType outside the configured array.
            if (!rewardGuis.IsIndexWithinBounds(num))
            {
                return null;
            }
            return rewardGuis[num];
        }

        public void OnBackButtonPressed()
        {
            // The back button counts as a skip only while the skip button is visible.
            if (skipButton.gameObject.active)
            {
                skipped = true;
            }
        }
    }
}
