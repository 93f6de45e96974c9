/*
 * Gathers rewards into an ordered list for the reward display window and shows them. The list can
 * come from a caller's list, which is stored as is, from an array, which is copied, from a user
 * data update, or from a reward collection. The update constructor builds the order in which the
 * window presents the results. Show passes this object to a window looked up once and cached for
 * every instance.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Promises;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class ProgressReward
    {
        public string Context => context;
        /// <summary>
        /// AsReadOnly wraps the list without copying it, so callers cannot modify it through this
        /// property.
        /// </summary>
        public IList<Reward> Rewards => rewards.AsReadOnly();
        public bool ReturnToPreviousScreen => returnToPreviousScreen;

        /// <summary>
        /// Static and shared by every instance; fetched from the window service on first use.
        /// </summary>
        private static RewardDisplayWindow cachedRewardDisplayWindow;
        private static RewardDisplayWindow RewardDisplayWindow
        {
            get
            {
                if (cachedRewardDisplayWindow == null)
                {
                    var windowsService = new ServiceReference<IWindowService>();
                    cachedRewardDisplayWindow = windowsService.Reference.GetWindow<RewardDisplayWindow>();
                }
                return cachedRewardDisplayWindow;
            }
        }

        List<Reward> rewards;

        private string context = "";
        private bool returnToPreviousScreen = true;

        public ProgressReward(List<Reward> rewards)
        {
            // Keeps the caller's list, so later changes to that list show up in Rewards.
            this.rewards = rewards;
        }

        public ProgressReward(Reward[] targetRewards)
        {
            rewards = targetRewards.ToList();
        }

        /// <summary>
        /// Builds the order victory or defeat, ranked win, rank, grouped cards, packs, remaining
        /// resources, then quests.
        /// </summary>
        public ProgressReward(UserDataUpdate userDataUpdate, bool matchWon = false, bool matchLost = false, string context = "")
        {
            var rewards = new List<Reward>();
            bool isBattleResult = matchWon || matchLost;
            this.context = context;

            // Victory box
            if (isBattleResult)
                rewards.Add(matchWon? new VictoryReward() : new DefeatReward());

            // Card rewards
            var userDataUpdateRewards = userDataUpdate.Rewards;

            // A separate list, so removing the ranked win reward does not touch the update's own
            // rewards.
            var resourceRewards = userDataUpdateRewards.OfType<ResourceReward>().ToList();

            // Trying to be smart with players, 
            // will only show the RankReward and RankedWinReward box in the battle results screen.
            var rankedWinReward = resourceRewards.FirstOrDefault(r => r is RankedWinReward);
            // After a loss the ranked win reward stays among the other resources.
            if (matchWon && rankedWinReward != null)
            {
                resourceRewards.Remove(rankedWinReward);
                rewards.Add(rankedWinReward);
            }

            if (isBattleResult && Service<GameDataService>.Instance.GameType == GameType.Ranked)
                rewards.Add(new RankReward(userDataUpdate.OldTrophyCount, userDataUpdate.NewTrophyCount));

            var cardRewards = userDataUpdateRewards.OfType<CardReward>().ToList();

            if (cardRewards.Count > 0)
                rewards.Add(new CardRewardList(cardRewards));

            rewards.AddRange(userDataUpdateRewards.OfType<PackReward>().Cast<Reward>());
            rewards.AddRange(resourceRewards.Cast<Reward>());

            // The quest list is added only if at least one update gained progress; null entries
            // are skipped.
            if (userDataUpdate.QuestUpdates.Any(qu => qu != null && qu.ProgressGained > 0))
            {
                var questRewards = new List<QuestReward>();

                for (int i = 0; i < userDataUpdate.QuestUpdates.Count; ++i)
                {
                    var questUpdate = userDataUpdate.QuestUpdates[i];

                    if (questUpdate != null && questUpdate.ProgressGained > 0)
                        questRewards.Add(new QuestReward(questUpdate));
                }

                rewards.Add(new QuestRewardList(questRewards));
            }

            this.rewards = rewards;
        }

        public ProgressReward(RewardCollection rewardCollection)
        {
            var rewards = new List<Reward>();

            // Cards are grouped into a single entry, added only when there are any.
            if (rewardCollection.CardRewards.Count > 0)
                rewards.Add(new CardRewardList(rewardCollection.CardRewards));

            rewards.AddRange(rewardCollection.PackRewards.ToArray());
            rewards.AddRange(rewardCollection.ResourceRewards.ToArray());

            this.rewards = rewards;
        }

        public IPromise Show()
        {
            return RewardDisplayWindow.Show(this);
        }

        public void SetReturnToPreviousScreen(bool shouldReturn)
        {
            returnToPreviousScreen = shouldReturn;
        }
    }
}
