/*
 * Shows the reward track of the ranked leagues as a swipeable popup, with one page per league,
 * opening on the player's league as found from their trophy count. Page numbers run opposite to
 * league indices (league = league count minus page). Page changes from swipes and from the next
 * and previous buttons all arrive at OnPageSwipe, which sets shownLeague and calls Display to
 * redraw the header, chest, rank badge, reward list and neighbour buttons. While shown, the window
 * follows the ranking service's reset event to refill the reward list.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Ranking;
using Pelsara.UI.Widgets.Generic;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class RankRewardsPopupWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        private RectTransform windowTransform = null;

        [SerializeField]
        private Button backButton = null;

        [SerializeField]
        private LayoutGroup layoutGroup = null;
        [SerializeField]
        private RankRewardVisualizer rewardVisualizer = null;

        [SerializeField]
        private RankDisplay rankDisplay = null;

        [SerializeField]
        private TextMeshProUGUI starsText = null;

        [SerializeField]
        private GameObject starsObject = null;

        [SerializeField]
        private TimerDisplay timerDisplay = null;

        [SerializeField]
        private string bonusStarsTemplate = null;

        private List<Transform> brackets = new List<Transform>();
        [SerializeField]
        private Collection.PageSwipe pageSwipe = null;
        [SerializeField]
        private Button nextButton = null;
        [SerializeField]
        private Button prevButton = null;
        [SerializeField]
        private Button chestButton = null;
        [SerializeField]
        private Image headerImage = null;
        [SerializeField]
        private Image rewardImage = null;
        [SerializeField]
        private TextMeshProUGUI headerText = null;

        /// <summary>
        /// League whose page is on screen. OnWindowShow sets it to -1 so a later check can tell
        /// whether OnPageSwipe ran during SetPage.
        /// </summary>
        int shownLeague = 0;
        /// <summary>
        /// The player's own league at the time the window was shown.
        /// </summary>
        int currentLeague = 0;

        ServiceReference<IRankingService> rankingService = default(ServiceReference<IRankingService>);
        ServiceReference<UserDataService> userDataService = default(ServiceReference<UserDataService>);
        ServiceReference<ILocalizationService> localization = default(ServiceReference<ILocalizationService>);
        public void OnWindowInitialized(Window window)
        {
            this.backButton.onClick.AddListener(this.OnBackButtonClicked);

            this.pageSwipe.OnSelectedPageChanged += OnPageSwipe;
            this.nextButton.onClick.AddListener(this.OnNextClick);
            this.prevButton.onClick.AddListener(this.OnPrevClick);
            this.chestButton.onClick.AddListener(this.OnChestClick);
        }

        private void OnChestClick()
        {
            // The second argument is a key built from the shown league index, for example league 3
            // gives "league-3".
            ProductInfoWindow.Show(rankingService.Reference.GetLeagueRewards(shownLeague), $"league-{shownLeague}");
        }

        private void OnBackButtonClicked()
        {
            this.Close();
        }

        public void OnWindowShow()
        {
            // Completing earlier tweens first puts the panel back at its resting position and
            // scale, so the From tweens below start from the right end values.
            this.windowTransform.DOKill(true);
            // From() makes the panel start 5 units below its resting place and slide up to it over
            // 0.35 s.
            this.windowTransform.DOMove(this.transform.position + Vector3.up * -5f, 0.35f).From();

            // Grows from zero scale after a 0.1 s delay with an overshoot, overlapping the slide.
            this.windowTransform.DOScale(Vector2.zero, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f).From();

            var leagueIndex = rankingService.Reference.GetLeagueForTrophyCount(userDataService.Reference.UserData.TrophyCount);

            // With no league for the trophy count, the method stops before the timer, the pages
            // and the reset handler are set up.
            if (!leagueIndex.HasValue)
            {
                return;
            }

            this.timerDisplay.StartTimer(this.rankingService.Reference.ResetTime);

            shownLeague = -1;
            currentLeague = leagueIndex.Value;

            this.pageSwipe.SetAmountOfPages(rankingService.Reference.AmountOfLeagues);

            // Maps the league to its page. With 5 leagues and the player in league 2, page 3 is
            // selected, and OnPageSwipe maps it back as 5 - 3 = 2.
            this.pageSwipe.SetPage(rankingService.Reference.AmountOfLeagues - currentLeague, true);

            // shownLeague is compared with -1 here, after SetPage may already have set it through
            // OnPageSwipe.
            if (shownLeague == -1) { Display(); }

            // Subscribed on each show and removed in OnWindowHide, so shows and hides must
            // alternate to keep a single handler.
            this.rankingService.Reference.OnRankResetEvent += this.Reset;
        }

        private void OnPageSwipe(int from, int to)
        {
            // Inverse of the page mapping used in OnWindowShow.
            int movedIndex = rankingService.Reference.AmountOfLeagues - to;

            // Ignores notifications for the league already shown, so a repeated page event does
            // not replay the chest animation.
            if (movedIndex == shownLeague) { return; }

            shownLeague = movedIndex;
            this.Display();
        }

        private void OnPrevClick()
        {
            // Page of the next higher league index, which Display labels on prevButton. With 5
            // leagues and league 2 shown, this is page 2 (league 3). The result is clamped to 0
            // through the league count.
            var page = rankingService.Reference.AmountOfLeagues - (shownLeague + 1);
            page = Mathf.Clamp(page, 0, rankingService.Reference.AmountOfLeagues);
            this.pageSwipe.SetPage(page, true);
        }
        private void OnNextClick()
        {
            // Page of the next lower league index, which is labelled on nextButton. With 5 leagues
            // and league 2 shown, this is page 4 (league 1).
            var page = rankingService.Reference.AmountOfLeagues - (shownLeague - 1);
            page = Mathf.Clamp(page, 0, rankingService.Reference.AmountOfLeagues);
            this.pageSwipe.SetPage(page, true);
        }
        public void OnWindowHide()
        {
            this.rankingService.Reference.OnRankResetEvent -= this.Reset;
            this.timerDisplay.Reset();
        }
        /// <summary>
        /// Handler for the ranking reset. It slides the reward list back to local Y 0 and rebuilds
        /// it for the shown league.
        /// </summary>
        private void Reset()
        {
            RectTransform rt = this.layoutGroup.GetComponent<RectTransform>();
            // The duration grows with the distance: a list at local Y 1000 takes 0.5 s.
            rt.DOLocalMoveY(0, rt.localPosition.y / 2000);

            this.layoutGroup.Populate(this.rankingService.Reference.GetLeagueRewardsList(shownLeague), this.rewardVisualizer.gameObject, centerScrollTowardsPosition: true);
        }

        private void Display()
        {
            // The neighbours are at shownLeague - 1 and + 1. A null result means there is no
            // league on that side, which hides the matching button below.
            LeagueDataItem league = rankingService.Reference.GetLeagueVisuals(shownLeague);
            LeagueDataItem leftLeague = rankingService.Reference.GetLeagueVisuals(shownLeague - 1);
            LeagueDataItem rightLeague = rankingService.Reference.GetLeagueVisuals(shownLeague + 1);

            this.headerImage.color = league.RankColor;
            this.headerText.text = league.GetLongName();

            this.rewardImage.sprite = league.ChestSprite;
            // Finishes any chest tween from an earlier page before resetting scale and position,
            // so the new chest starts at zero scale, 50 units up.
            this.rewardImage.transform.DOKill(true);
            this.rewardImage.transform.localScale = Vector3.zero;
            this.rewardImage.transform.localPosition = Vector3.up * 50;

            // The scale-up runs from 0.3 s to 0.9 s, and the bounce down to rest starts at 0.8 s,
            // so the two overlap slightly.
            this.rewardImage.transform.DOScale(1, 0.6f).SetEase(Ease.InOutCirc).SetDelay(0.3f);
            this.rewardImage.transform.DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.8f).SetEase(Ease.OutBounce);

            // The bonus-star line appears only when the player has bonus trophies, but its text is
            // set either way.
            this.starsObject.gameObject.SetActive(this.userDataService.Reference.UserData.BonusTrophies > 0);

            // The localized template receives the bonus trophy count as its {0} argument.
            this.starsText.text = string.Format(this.localization.Reference.GetString(this.bonusStarsTemplate), this.userDataService.Reference.UserData.BonusTrophies);

            this.rankDisplay.DisplayForLeague(shownLeague);

            this.layoutGroup.Populate(rankingService.Reference.GetLeagueRewardsList(shownLeague), this.rewardVisualizer.gameObject, centerScrollTowardsPosition: true);

            // nextButton leads to the lower league index and prevButton to the higher one,
            // matching OnNextClick and OnPrevClick.
            nextButton.gameObject.SetActive(leftLeague != null);
            prevButton.gameObject.SetActive(rightLeague != null);

            if (leftLeague != null)
            {
                nextButton.GetComponentInChildren<TextMeshProUGUI>().text = leftLeague.GetShortName();
            }

            if (rightLeague != null)
            {
                prevButton.GetComponentInChildren<TextMeshProUGUI>().text = rightLeague.GetShortName();
            }
        }
    }
}
