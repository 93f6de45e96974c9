using Pelsara.Mirage.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows;
using UnityEngine;

namespace Pelsara.Mirage.SceneManagement
{
    public static partial class GameStart
    {
        /// <summary>
        /// The quest window of the game scene, which the main menu's quest button opens, with its
        /// row prefab; a quest's cancel is offered for the quest refresh ad.
        /// </summary>
        static partial void AddQuestAndRankingWindows(GameObject windows)
        {
            QuestWindow quests = AddWindow<QuestWindow>(windows, "QuestWindow", "Popup");
            QuestVisualizer row = Prefab(quests.transform.Find("questVisualizer")).gameObject.AddComponent<QuestVisualizer>();
            JsonUtility.FromJsonOverwrite("{\"adPlacement\": 2}", row);
        }
    }
}
