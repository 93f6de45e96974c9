/*
 * Draws one row of a season rank reward table from a pair of a rank and a RewardCollection. The
 * rank is turned into its minimum trophy count and then into a league, whose league rank and short
 * name fill the label. The user's season rank decides whether the received tick shows. The nested
 * RewardCollectionVisualizer is created in OnCreate, filled in OnInitialize, shown in OnDisplay
 * and cleared in OnReset.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class RankRewardVisualizer : DataVisualizer<KeyValuePair<int, RewardCollection>>
    {
        private ServiceReference<UserDataService> userDataService;
        private ServiceReference<IRankingService> rankingService;
        
        [SerializeField]
        private Image background;
        
        [SerializeField]
        private TextMeshProUGUI rankLabel;
        /// <summary>
        /// Either a format string containing {0} or a localization key; {0} receives the league
        /// rank and {1} the league's short name.
        /// </summary>
        [SerializeField]
        private string rankTemplate = "{0}";
        
        [SerializeField]
        private Image receivedTick;

        [SerializeField]
        private RewardCollectionVisualizer rewardCollection;

        [SerializeField]
        private Color evenColor;
        [SerializeField]
        private Color oddColor;
        
        /// <summary>
        /// Set the first time the template proves to be a key, then reused for every later display.
        /// </summary>
        private LocalizationKey? templateKey;

        protected override void OnCreate()
        {
            rewardCollection.Create();
        }

        protected override void OnInitialize(KeyValuePair<int, RewardCollection> item)
        {
            rewardCollection.Initialize(item.Value);
        }

        protected override void OnDisplay()
        {
            int rank = Item.Key;
            int minTrophies = rankingService.Reference.GetMinTrophiesForRank(rank);
            int? league = rankingService.Reference.GetLeagueForTrophyCount(minTrophies);
            // Received when the user's SeasonRank is at or below this row's rank, e.g. season rank
            // 3 ticks the rows for ranks 3, 4, 5 and up.
            bool received = userDataService.Reference.UserData.SeasonRank <= rank;

            // When the trophy count maps to no league, the whole row, rewards included, stays as
            // it was.
            if (league == null)
            {
                return;
            }

            if (!rankTemplate.Contains("{0}"))
            {
                templateKey = new LocalizationKey(rankTemplate);
            }

            // A rank of 0 or below gets an empty label.
            rankLabel.text = rank > 0
                ? string.Format(!templateKey.HasValue ? rankTemplate : templateKey.Value.Localize(), rankingService.Reference.ConvertTrophiesToLeagueRank(minTrophies), rankingService.Reference.GetLeagueVisuals(league.Value).GetShortName())
                : "";

            receivedTick.gameObject.SetActive(received);
            // The first sibling (index 0) gets evenColor, the next oddColor, alternating down the
            // list.
            background.color = transform.GetSiblingIndex() % 2 == 0 ? evenColor : oddColor;

            rewardCollection.Display();
        }

        protected override void OnReset()
        {
            rewardCollection.Reset();
        }
    }
}
