/*
 * Shows a quest with its progress bar, text, styled background and rewards, and can animate the
 * progress gained. OnInitialize caches the quest data and hands its rewards to the nested reward
 * visualizer, which is displayed and reset along with this one. AnimateProgress builds a DOTween
 * sequence of fill, punch and text steps and runs as a coroutine that waits for it; SkipSequence
 * jumps that sequence to its end.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class QuestRewardVisualizer : DataVisualizer<QuestReward>
    {
        [SerializeField]
        private Transform layoutRoot;
        [SerializeField]
        private TextMeshProUGUI title, description;
        [SerializeField]
        private Image progressSlider, progressImage;
        [SerializeField]
        private TextMeshProUGUI progressText;
        [SerializeField]
        private RewardCollectionVisualizer rewardVisualizer;

        [SerializeField]
        private AudioGroup progressSound;

        private readonly ServiceReference<Quest.QuestService> questService = Services.Get<Quest.QuestService>();
        private readonly ServiceReference<ILocalizationService> localization = Services.Get<ILocalizationService>();
        private readonly ServiceReference<IAnalyticsService> analyticsService = Services.Get<IAnalyticsService>();
        private QuestData questData;

        /// <summary>
        /// Set only while AnimateProgress runs and null otherwise, in which case SkipSequence does
        /// nothing.
        /// </summary>
        private DG.Tweening.Sequence sequence;

        protected override void OnInitialize(QuestReward item)
        {
            questData = item.QuestData;
            rewardVisualizer.Initialize(questData.Rewards);
        }

        protected override void OnReset()
        {
            rewardVisualizer.Reset();
        }

        protected override void OnDisplay()
        {
            QuestVisualizerConfigItem config;
            // Quest types map to styles: UNIQUE to Unique, SHORT to Simple, DEFAULT to Regular and
            // LONG to Hard; any other value gets Empty.
            switch (Item.QuestData.QuestType)
            {
                case Multiplayer.Socket.MessageData.QuestType.UNIQUE:
                    config = QuestVisualizerConfigItem.Unique;
                    break;
                case Multiplayer.Socket.MessageData.QuestType.SHORT:
                    config = QuestVisualizerConfigItem.Simple;
                    break;
                case Multiplayer.Socket.MessageData.QuestType.DEFAULT:
                    config = QuestVisualizerConfigItem.Regular;
                    break;
                case Multiplayer.Socket.MessageData.QuestType.LONG:
                    config = QuestVisualizerConfigItem.Hard;
                    break;
                default:
                    config = QuestVisualizerConfigItem.Empty;
                    break;
            }

            title.text = localization.Reference.GetString(questData.Title.ToUpper());
            description.text = string.Format(localization.Reference.GetString(questData.Description.ToUpper()), questData.Target);
            progressText.text = $"{Item.CurrentProgress} / {questData.Target}";
            // The fill is the fraction of the target reached; for example, 3 of 10 gives 0.3.
            progressSlider.fillAmount = (float)Item.CurrentProgress / questData.Target;
            progressImage.color = config.ProgressColor;
            // Old background instances are destroyed before the configured one is instantiated, so
            // repeated displays keep just one.
            layoutRoot.DestroyAllChildren();
            GameObject.Instantiate(config.Background, layoutRoot);
            rewardVisualizer.Display();
        }


        public void SkipSequence()
        {
            if (sequence != null)
            {
                // Completing with callbacks fires the skipped text and sound callbacks, so the
                // label ends on the final value.
                sequence.Complete(true);
            }
        }

        public IEnumerator AnimateProgress()
        {
            // Each step adds a tenth of the gain, rounded up, and lasts 1/gain + 0.05 s; step
            // starts are that length times the progress index. Example: a gain of 25 from 10 gives
            // steps of 3 lasting 0.09 s, starting at 0, 0.27, 0.54 s and so on, with targets 13,
            // 16 and so on. The ninth step, at 2.16 s, would reach 37 and is clamped to
            // NewProgress 35.
            var animationSteps = Mathf.CeilToInt(Item.ProgressGained * 0.1f);
            var stepAnimationLength = 1f / Item.ProgressGained;

            stepAnimationLength += 0.05f;

            sequence = DG.Tweening.DOTween.Sequence();

            for (int i = 0; i < Item.ProgressGained;)
            {
                int targetCurrentProgress = Mathf.Min(Item.CurrentProgress + i + animationSteps, Item.NewProgress);

                UpdateProgress(stepAnimationLength * i, targetCurrentProgress, stepAnimationLength);

                i += animationSteps;

            }

            sequence.Play();
            // The coroutine resumes when the sequence completes, either naturally or through
            // SkipSequence.
            yield return sequence.WaitForCompletion();
            sequence = null;
        }

        private void UpdateProgress(float start, int progress, float duration)
        {
            // All three parts of a step share one start time: the fill tween, a text punch, and a
            // callback that writes the label and plays a random progress sound.
            sequence.Insert(start, progressSlider.DOFillAmount((float)progress / questData.Target, duration));
            sequence.Insert(start, progressText.transform.DOPunchScale(Vector3.one * .2f, duration, 2, 0.3f));
            sequence.InsertCallback(start, () =>
            {
                progressText.text = $"{progress} / {questData.Target}";
                PlayProgressSound();
            });
        }

        private void PlayProgressSound()
        {
            progressSound.PlayRandom();
        }
    }
}
