/*
 * Draws a compact quest row from QuestData. The quest type picks a QuestVisualizerConfigItem whose
 * colour tints the optional progress bar and difficulty image. The row is in exactly one of three
 * states. In progress shows the progress and target numbers; completed but unclaimed shows
 * "quests_completed"; claimed shows "quests_claimed" and dims the row. OnDisplay reads Item
 * without a null check, so a quest must be assigned.
 */
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Visualizers;
using System;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class QuestVisualizerSmall : DataVisualizer<QuestData>
    {
        private Framework.Core.ServiceLocator.ServiceReference<QuestService> questService;
        private Framework.Core.ServiceLocator.ServiceReference<Framework.Localization.ILocalizationService> localization;

        [SerializeField]
        CanvasGroup canvasGroup;
        [SerializeField]
        TextMeshProUGUI title;
        [SerializeField]
        GameObject progressRoot;
        [SerializeField]
        TextMeshProUGUI progressText;
        [SerializeField]
        TextMeshProUGUI targetText;
        [SerializeField]
        TextMeshProUGUI stateText;
        [SerializeField]
        Image progressBar;
        [SerializeField]
        Image progressBarImage;
        [SerializeField]
        Image difficulty;

        protected override void OnDisplay()
        {
            QuestType questType = Item.QuestType;
            QuestVisualizerConfigItem itemSettings = null;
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

            title.text = localization.Reference.GetString(Item.Title.ToUpper());
            if (progressBar != null)
            {
                // The float cast makes progress 3 of target 10 fill 0.3; progressBarImage is only
                // touched when progressBar is assigned.
                progressBar.fillAmount = (float)Item.Progress / Item.Target;
                progressBarImage.color = itemSettings.ProgressColor;
            }
            // A claimed quest never counts as in progress, even below its target. So the
            // in-progress, completed and claimed flags are mutually exclusive and cover every
            // quest, and each branch sets canvasGroup.alpha itself.
            bool isInProgress = Item.Progress < Item.Target && !Item.Granted;
            progressRoot.SetActive(isInProgress);
            if (isInProgress)
            {
                canvasGroup.alpha = 1f;
                progressText.text = Item.Progress.ToString();
                targetText.text = Item.Target.ToString();
            }

            bool isCompleted = Item.Progress >= Item.Target && !Item.Granted;
            bool isClaimed = Item.Granted;

            stateText.gameObject.SetActive(isCompleted || isClaimed);
            if (isCompleted)
            {
                canvasGroup.alpha = 1f;
                stateText.text = localization.Reference.GetString("quests_completed");
            }
            if (isClaimed)
            {
                // Claimed rows drop to 20% opacity; the other branches restore full opacity in
                // case an earlier display dimmed the row.
                canvasGroup.alpha = 0.2f;
                stateText.text = localization.Reference.GetString("quests_claimed");
            }

            if (difficulty != null)
            {
                difficulty.color = itemSettings.ProgressColor;
            }
        }
    }
}
