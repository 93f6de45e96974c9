/*
 * Shows a wildcard resource reward as a stack that drops in, shows its count and slides out.
 * OnWindowInitialized records the stack's rest position, and Setup clears the stack and picks the
 * label. ShowEnumerator restores the rest position before dropping objects, and HideEnumerator
 * slides the stack away using the Duration and XOffset1 animation parameters.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class WildcardRewardGUI : CountableRewardGUI<WildcardRewardGUI.WildcardAnimationParams>
    {
        [System.Serializable]
        public struct WildcardAnimationParams : AnimationParams
        {
            public float Duration;

            public float XOffset1;
        }

        [SerializeField]
        private RewardStackGUI wildcardStack;

        /// <summary>
        /// Rest position captured once; ShowEnumerator restores it because HideEnumerator moves the
        /// stack to XOffset1.
        /// </summary>
        private Vector3 stackPosition;

        private ResourceReward resourceReward;

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);
            stackPosition = wildcardStack.transform.localPosition;
        }

        public override void Setup(Reward currentReward)
        {
            resourceReward = (ResourceReward)currentReward;
            wildcardStack.DisableAllStackObjects();
            // An amount of 1 or less, including 0, uses the singular label; larger amounts use the
            // plural.
            typeText.text = ((resourceReward.Amount <= 1) ? Service<ILocalizationService>.Instance.GetString("resourcereward-wildcard") : Service<ILocalizationService>.Instance.GetString("resourcereward-wildcards"));
        }

        public override IEnumerator ShowEnumerator()
        {
            wildcardStack.transform.localPosition = stackPosition;
            wildcardStack.AddStackObjects(resourceReward.Amount);
            PlayDropSound();
            float dropAnimationDuration = wildcardStack.CalculateAnimationDuration(resourceReward.Amount);
            // Waits for the stack's computed drop time before the number is shown.
            yield return new WaitForSeconds(dropAnimationDuration);
            ShowAmount(resourceReward.Amount);
            yield return WaitForUserInput();
        }

        public override IEnumerator HideEnumerator()
        {
            HideAmount();
            float duration = AnimationParams.Duration;
            wildcardStack.transform.DOLocalMoveX(AnimationParams.XOffset1, duration).SetEase(Ease.InQuad);
            PlayDisappearSound();
            yield return new WaitForSeconds(duration);
        }
    }
}
