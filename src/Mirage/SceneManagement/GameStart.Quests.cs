using Pelsara.Mirage.Seasonal;
using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The quest and rank rewards windows of the game scene, which the main menu's quest and
        /// info buttons open, with their rows; a quest's cancel is offered for the quest refresh
        /// ad.
        /// </summary>
        static partial void AddQuestAndRankingWindows(GameObject windows)
        {
            QuestWindow quests = AddWindow<QuestWindow>(windows, "QuestWindow", "Background");
            QuestVisualizer quest = Prefab(quests.transform.Find("questVisualizer")).gameObject.AddComponent<QuestVisualizer>();
            JsonUtility.FromJsonOverwrite("{\"adPlacement\": 2}", quest);

            RankRewardsPopupWindow ranks = AddWindow<RankRewardsPopupWindow>(windows, "RankRewardsPopupWindow", "Popup", typeof(CloseWindowOnBack));
            JsonUtility.FromJsonOverwrite("{\"bonusStarsTemplate\": \"rank_rewards_bonus_stars\"}", ranks);
            Prefab(ranks.transform.Find("rewardVisualizer"));
            Transform rank = ranks.transform.Find("rankDisplay");
            rank.Find("emptyStar").gameObject.AddComponent<Image>();
            Prefab(rank.Find("rankedStarVisualizer")).gameObject.AddComponent<RankedStarVisualizer>();
            foreach (string button in new[] { "nextButton", "prevButton" })
            {
                new GameObject("label", typeof(RectTransform), typeof(TextMeshProUGUI)).transform.SetParent(ranks.transform.Find(button), false);
            }
        }

        /// <summary>
        /// The main menu's seasonal look: its Christmas decoration shows while that season is the
        /// server's current one.
        /// </summary>
        private static void AddSeasonalVisuals(Component menu)
        {
            GameObject decoration = new GameObject("christmasDecoration", typeof(RectTransform));
            decoration.transform.SetParent(menu.transform, false);
            JsonUtility.FromJsonOverwrite("{\"season\": \"Seasons/SeasonData/Christmas\", \"subPrefab\": {\"guid\": \"553048ff54ff44d4b37cf1918aef97b7\"}}", decoration.AddComponent<LoadPrefabOnSeason>());
        }
    }
}
