/*
 * Shows the coins from a ranked win, building on the gold reward display it inherits. If the
 * reward amount is zero or less, only the daily-cap message fades in. Otherwise a base stack drops
 * first. A first-win bonus and a bonus-star bonus are added when the reward flags them, each
 * through ShowBonusAmount, which shows a banner, grows the stack and raises the running total. An
 * ad upgrade button is then offered when a video is available. HideEnumerator removes the button
 * and its listeners, the amount and the stack.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class RankedWinRewardGUI : GoldRewardGUI
    {
        private ServiceReference<ILocalizationService> localizationService = new ServiceReference<ILocalizationService>();

        [SerializeField] private CanvasGroup bonusTextGroup;

        [SerializeField] private TextMeshProUGUI bonusText;

        [SerializeField] private TextMeshProUGUI bonusAmount;

        [SerializeField] private Image bonusImage;

        [SerializeField] private Color dailyWinColor;

        [SerializeField] private Sprite dailyWinSprite;

        [SerializeField] private Color bonysStarColor;

        [SerializeField] private Sprite bonusStarSprite;

        [SerializeField] private TextMeshProUGUI reachedDailyCapMessage;

        Pelsara.Mirage.Rewards.RankedWinReward reward;

        /// <summary>
        /// Running total shown in the amount label; Setup resets it so each reward counts up from
        /// zero.
        /// </summary>
        int shownAmount;

        public override void Setup(Reward currentReward)
        {
            base.Setup(currentReward);
            reward = (Rewards.RankedWinReward) currentReward;
            shownAmount = 0;
        }

        public override IEnumerator ShowEnumerator()
        {
            bonusTextGroup.alpha = 0;
            reachedDailyCapMessage.alpha = 0;
            upgradeButton.gameObject.SetActive(false);
            if (reward.Amount <= 0)
            {
                // Only x is set to 0, which centres the message horizontally; y and z are kept.
                reachedDailyCapMessage.transform.localPosition = new Vector3(0, reachedDailyCapMessage.transform.localPosition.y, reachedDailyCapMessage.transform.localPosition.z);
                reachedDailyCapMessage.DOFade(1, 0.7f);
                yield return WaitForUserInput();
                yield break;
            }
            // These amounts come from the config with a default of 0, not from reward.Amount, so
            // the total shown is the sum of these config values.
            int rankedWinAmount = GeneralConfig.GetIntFromConfig("ranked-play-coin-reward-amount", 0);
            int bonusAmount = GeneralConfig.GetIntFromConfig("ranked-play-coin-reward-amount", 0);
            int dailyWinAmount = GeneralConfig.GetIntFromConfig("first-win-currency", 0);
            // Returns the stack to its rest position, since HideEnumerator slides it away.
            coinStack.transform.localPosition = stackPosition;
            coinStack.AddStackObjects(rankedWinAmount);
            PlayDropSound();
            float duration = coinStack.CalculateAnimationDuration(rankedWinAmount);
            yield return new WaitForSeconds(duration);
            shownAmount += rankedWinAmount;
            ShowAmount(shownAmount);
            if (reward.HasFirstWin)
            {
                yield return WaitForUserInput(0f, 1.2f);
                yield return ShowBonusAmount(dailyWinAmount, localizationService.Reference.GetString("first-win"), dailyWinColor, dailyWinSprite);
            }
            if (reward.HasBonusStar)
            {
                yield return WaitForUserInput(0f, 1.2f);
                yield return ShowBonusAmount(bonusAmount, localizationService.Reference.GetString("bonus_star"), bonysStarColor, bonusStarSprite);
                yield return WaitForUserInput(0f, 1.2f);
            }
            bool isVideoAvailable = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
            upgradeButton.gameObject.SetActive(isVideoAvailable);
            // The listener added here is removed by RemoveAllListeners in HideEnumerator; without
            // that, each show would add another handler.
            upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);
            yield return WaitForUserInput(0.6f);
        }

        private IEnumerator ShowBonusAmount(int amount, string message, Color color, Sprite image)
        {
            bonusText.text = message;
            bonusText.color = color;
            bonusAmount.text = "+" + amount;
            bonusAmount.color = color;
            bonusImage.sprite = image;
            RectTransform bonusRect = bonusTextGroup.transform as RectTransform;
            // The rest position is read before the 250-unit drop, so the banner slides back up to
            // where it was.
            Vector2 anchoredPosition = bonusRect.anchoredPosition;
            bonusRect.anchoredPosition -= Vector2.up * 250;
            bonusRect.DOAnchorPos(anchoredPosition, 0.5f).SetEase(Ease.OutBack);
            // From() starts the banner at half scale and grows it to its current scale.
            bonusRect.DOScale(0.5f, 0.7f).From().SetEase(Ease.OutBack);
            bonusTextGroup.alpha = 0;
            bonusTextGroup.DOFade(1, 0.6f);
            // The banner stays up for about one second, then fades out while the bonus coins drop.
            yield return new WaitForSeconds(1.0f);
            bonusTextGroup.DOFade(0, 0.6f);
            coinStack.AddStackObjects(amount);
            PlayDropSound();
            float dropAnimationDuration = coinStack.CalculateAnimationDuration(amount);
            yield return new WaitForSeconds(dropAnimationDuration);
            shownAmount += amount;
            ShowAmount(shownAmount);
        }

        public override IEnumerator HideEnumerator()
        {
            upgradeButton.gameObject.SetActive(false);
            upgradeButton.Instance.Button.onClick.RemoveAllListeners();
            HideAmount();
            float duration = 0.5f;
            coinStack.MoveObjects(0.15f, duration);
            // The stack slides to local x 80 over the same 0.5 seconds that the wait below covers.
            coinStack.transform.DOLocalMoveX(80f, duration).SetEase(Ease.InQuad);
            PlayDisappearSound();
            reachedDailyCapMessage.DOFade(0, duration);
            yield return new WaitForSeconds(duration);
        }

    }
}
