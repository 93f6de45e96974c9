using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The quest and rank rewards windows of the game scene, which the main menu's quest and
        /// info buttons open.
        /// </summary>
        static partial void AddQuestAndRankingWindows(GameObject windows)
        {
            AddWindow<QuestWindow>(windows, "QuestWindow", "Popup");
            AddWindow<RankRewardsPopupWindow>(windows, "RankRewardsPopupWindow", "Popup", typeof(CloseWindowOnBack));
        }
    }
}
