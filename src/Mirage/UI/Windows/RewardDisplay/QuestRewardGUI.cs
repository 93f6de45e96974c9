/*
 * Reveals a list of quest rewards one at a time and then dismisses them together. Setup stores the
 * reward list and must run before ShowEnumerator. ShowEnumerator builds a visualizer for each
 * reward, fades each one in and waits for its progress animation. While that animation runs, the
 * continue button can skip it through SkipProgressSequence, which uses the shared currentIndex to
 * find the active visualizer. After the last entry it waits for user input, then fades and slides
 * every visualizer out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class QuestRewardGUI : BaseRewardGUI
    {
        /// <summary>
        /// Template whose game object is passed to Populate as the source for each reward's
        /// visualizer.
        /// </summary>
        [SerializeField] private QuestRewardVisualizer visualizer;

        [SerializeField] private LayoutGroup visualizerGroup;

        private QuestRewardList reward;

        private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();

        private ServiceReference<QuestService> questService = new ServiceReference<QuestService>();

        public override void Setup(Reward currentReward)
        {
            // A reward that is not a QuestRewardList makes this cast throw.
            reward = (QuestRewardList) currentReward;
        }

        List<QuestRewardVisualizer> visualizers;

        /// <summary>
        /// Index of the visualizer being revealed, read by SkipProgressSequence; it is reused as
        /// the loop counter for the exit animation.
        /// </summary>
        int currentIndex = 0;

        public override IEnumerator ShowEnumerator()
        {
            // Visualizers are matched to reward.QuestRewards by index below, so this list is
            // expected to follow the rewards' order.
            visualizers = visualizerGroup.Populate<QuestReward, QuestRewardVisualizer>(reward.QuestRewards.ToList(), this.visualizer.gameObject);
            for (int i = 0; i < visualizers.Count; i++)
            {
                visualizers[i].gameObject.SetActive(false);
            }
            currentIndex = 0;
            while (currentIndex < visualizers.Count)
            {
                QuestRewardVisualizer visualizer = visualizers[currentIndex];
                visualizer.gameObject.SetActive(true);
                CanvasGroup canvasGroup = visualizer.GetComponent<CanvasGroup>();
                canvasGroup.alpha = 0;
                visualizer.Reset();
                visualizer.Initialize(reward.QuestRewards[currentIndex]);
                visualizer.Display();
                // The handler is added once per entry and removed after that entry's progress
                // ends, so handlers do not pile up across entries and a press only skips the
                // visualizer currently animating.
                continueButton.onPointerDown += SkipProgressSequence;
                canvasGroup.DOFade(1, 0.5f);
                // From() starts the tween at zero scale and grows it to the current scale,
                // overshooting slightly with OutBack.
                canvasGroup.transform.DOScale(Vector3.zero, 0.6f).SetEase(Ease.OutBack).From();
                yield return new WaitForSeconds(0.5f);
                yield return visualizer.AnimateProgress();
                continueButton.onPointerDown -= SkipProgressSequence;
                currentIndex++;
            }
            yield return WaitForUserInput();
            currentIndex = 0;
            while (currentIndex < visualizers.Count)
            {
                CanvasGroup canvasGroup = visualizers[currentIndex].GetComponent<CanvasGroup>();
                canvasGroup.DOFade(0, 0.3f);
                // Tweens for all visualizers start in the same frame; the 0.5 second wait after
                // the loop covers the longest of them.
                canvasGroup.transform.DOLocalMoveY(canvasGroup.transform.localPosition.y - 100, 0.5f);
                currentIndex++;
            }
            yield return new WaitForSeconds(0.5f);
            yield break;
        }

        private void SkipProgressSequence()
        {
            visualizers[currentIndex].SkipSequence();
            // Removing the handler here makes one press skip only once; the later removal in
            // ShowEnumerator then does nothing.
            continueButton.onPointerDown -= SkipProgressSequence;
        }

        public override IEnumerator HideEnumerator()
        {
            yield break;
        }
    }
}
