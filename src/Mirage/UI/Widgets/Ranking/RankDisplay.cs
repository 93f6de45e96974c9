/*
 * Shows a rank badge: league portrait, rank number, a row of stars for progress inside the current
 * rank, and optional completed and empty star icons, followed by a short DOTween entry animation.
 * With autoDisplay set, the badge fills itself from stored user data on each window show. It
 * redraws on the ranking service's rank reset event until the window hides. DisplayForLeague can
 * show another league instead, and that choice is remembered so later refreshes keep it.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Visualizers;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    // ======================================================================== //


    public class RankDisplay : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<UserDataService> userDataService;
        private ServiceReference<IRankingService> rankingService;


        // ------------------------------------------------------------------------------------ //

        [SerializeField]
        private Image rankIcon;

        [SerializeField]
        private TextMeshProUGUI rankText;

        [SerializeField]
        private GameObject emptyStar;

        [SerializeField]
        private GameObject completedStar;

        [SerializeField]
        private LayoutGroup rankedStarLayoutGroup;

        [SerializeField]
        private GameObject rankedStarVisualizer;

        [SerializeField]
        private bool autoDisplay;

        /// <summary>
        /// -1 means follow the league the player's trophies fall in; any other value is a league
        /// picked through DisplayForLeague.
        /// </summary>
        private int overrideLeague = -1;


        // ------------------------------------------------------------------------------------ //

        public void OnWindowShow()
        {
            if(autoDisplay)
            {
                RefreshDisplay();
            }

            rankingService.Reference.OnRankResetEvent += RefreshDisplay;
        }

        public void OnWindowHide()
        {
            rankingService.Reference.OnRankResetEvent -= RefreshDisplay;
        }

        public void RefreshDisplay()
        {
            var rank = userDataService.Reference.UserData.Rank;
            var trophies = userDataService.Reference.UserData.TrophyCount;

            // Passes overrideLeague rather than the player's own league, so a refresh after
            // viewing another league shows that league again.
            DisplayForLeague(overrideLeague, rank, trophies);
        }

        public void HideDisplay()
        {
            // DOKill(true) jumps each running tween to its end and stops it before the reset
            // values are written, so no tween overwrites them afterwards.
            transform.DOKill(true);
            transform.localScale = Vector3.zero;

            rankText.DOKill(true);
            rankText.transform.localPosition = new Vector3(0, -50);

            if(completedStar != null)
            {
                completedStar.transform.DOKill(true);
                completedStar.transform.localPosition = new Vector3(0, -50);

                emptyStar.transform.DOKill(true);
                emptyStar.transform.localPosition = new Vector3(0, -50);
            }

            rankedStarLayoutGroup.Clear();
        }

        public void DisplayForLeague(int league, int rank, int trophies)
        {
            // When the trophy count maps to no league, nothing is drawn and overrideLeague keeps
            // its old value.
            var trueLeague = rankingService.Reference.GetLeagueForTrophyCount(trophies);
            if(trueLeague == null)
            {
                return;
            }

            if(league == -1 || league == trueLeague)
            {
                Display(trueLeague.Value, rank, trophies);
            }
            else
            {
                // For a different league, the passed rank and trophies are dropped and
                // representative values for that league are looked up instead.
                DisplayForLeague(league);
            }

            overrideLeague = league;
        }

        public void DisplayForLeague(int league)
        {
            var currentTrophies = userDataService.Reference.UserData.TrophyCount;
            var currentLeague = rankingService.Reference.GetLeagueForTrophyCount(currentTrophies).Value;
            overrideLeague = league;

            if(league < currentLeague)
            {
                var minTrophies = rankingService.Reference.GetMinTrophiesForLeague(league);
                var rank = rankingService.Reference.GetRankForTrophyCount(minTrophies.Value);

                Display(league, rank, minTrophies.Value);
            }
            else if(league > currentLeague)
            {
                // For a higher league, the rank is taken at one trophy below the minimum of league
                // - 1, and the unreduced minimum is passed as the trophy count; for example, a
                // minimum of 40 gives the rank for 39 shown with 40 trophies.
                var minTrophies = rankingService.Reference.GetMinTrophiesForLeague(league - 1);
                var rank = rankingService.Reference.GetRankForTrophyCount(minTrophies.Value - 1);

                Display(league, rank, minTrophies.Value);
            }
            else
            {
                // RefreshDisplay reads overrideLeague, just set to this league, which equals the
                // player's own, so it ends in Display without calling back here.
                RefreshDisplay();
            }
        }



        private void Display(int league, int rank, int trophies)
        {
            // stars is the trophy gap between this rank's minimum and that of rank - 1; if rank 5
            // starts at 20 and rank 4 at 25, stars is 5, and 23 trophies give 3 earned stars.
            var currentRankMinTrophies = rankingService.Reference.GetMinTrophiesForRank(rank);
            var stars = rankingService.Reference.GetMinTrophiesForRank(rank - 1) - currentRankMinTrophies;
            var earnedStars = trophies - currentRankMinTrophies;

            // ----------------------------------------------------------- //

            rankText.text = rankingService.Reference.ConvertTrophiesToLeagueRank(trophies).ToString();

            var leagueVisuals = rankingService.Reference.GetLeagueVisuals(league);
            rankIcon.sprite = leagueVisuals.RankPortrait;

            var hasCompleted = earnedStars >= stars;

            if(completedStar != null)
            {
                var overallTrophies = userDataService.Reference.UserData.TrophyCount;
                // True when the player's actual league is above the one shown; in that case the
                // rank text and completed star stay hidden.
                var isHigherRank = rankingService.Reference.GetLeagueForTrophyCount(overallTrophies).Value > league;

                emptyStar.GetComponentInChildren<Image>(true).color = leagueVisuals.RankColor;

                rankText.gameObject.SetActive(!hasCompleted && !isHigherRank);
                completedStar.SetActive(hasCompleted && !isHigherRank);
                emptyStar.SetActive(!hasCompleted && isHigherRank);
            }

            // ----------------------------------------------------------- //

            var iterator = 0;
            // Mathf.Max keeps a negative gap from becoming an array size; ToList runs the Select
            // once, in order, so the counter marks the first earnedStars entries as filled, for
            // example 3 of 5.
            var starData = new RankedStarData[Mathf.Max(0, stars)]
                                .Select(x => new RankedStarData(league, iterator++ < earnedStars)).ToList();

            rankedStarLayoutGroup.Populate<RankedStarData, RankedStarVisualizer>(starData, rankedStarVisualizer, null, true);

            // ----------------------------------------------------------- //

            Animate();
        }

        private void Animate()
        {
            transform.DOKill(true);
            transform.localScale = Vector3.zero;
            transform.DOScale(1, 0.4f).SetEase(Ease.InOutCirc);

            rankText.DOKill(true);
            rankText.transform.localPosition = new Vector3(0, -50);
            rankText.transform.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutCirc);

            if(completedStar != null)
            {
                completedStar.transform.DOKill(true);
                completedStar.transform.localPosition = new Vector3(0, -50);
                completedStar.transform.DOLocalMoveY(-4.5f, 0.6f).SetEase(Ease.OutCirc);

                emptyStar.transform.DOKill(true);
                emptyStar.transform.localPosition = new Vector3(0, -50);
                emptyStar.transform.DOLocalMoveY(-4.5f, 0.6f).SetEase(Ease.OutCirc);
            }
        }
    }


    // ======================================================================== //
}
