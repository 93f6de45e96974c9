/*
 * Compact rank badge that shows the rank and league portrait derived from the current trophy
 * count, plus a bar with one pip per trophy in that rank and the earned ones filled. It draws on
 * window show. It redraws on the ranking service's rank reset and on the user data's rank change
 * until the window hides. Pips are cloned from the bar's first child as needed, and surplus ones
 * are hidden, not destroyed.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
    // ======================================================================== //


    public class SmallRankDisplay : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        [SerializeField]
        private GameObject trophyBar;

        [SerializeField]
        private TextMeshProUGUI rankDisplay;

        [SerializeField]
        private Image rankPortrait;

        private ServiceReference<UserDataService> userData;
        private ServiceReference<IRankingService> rankingService;


        // ------------------------------------------------------------------------------------------- //


        public void OnWindowShow()
        {
            Display();

            rankingService.Reference.OnRankResetEvent += Display;

            userData.Reference.UserData.OnRankChanged += OnRankChanged;
        }

        public void OnWindowHide()
        {
            rankingService.Reference.OnRankResetEvent -= Display;

            userData.Reference.UserData.OnRankChanged -= OnRankChanged;
        }

        /// <summary>
        /// The new rank argument is not used; Display recomputes everything from the trophy count.
        /// </summary>
        private void OnRankChanged(int newRank)
        {
            Display();
        }

        private void Display()
        {
            var trophies = userData.Reference.UserData.TrophyCount;
            var rank = rankingService.Reference.GetRankForTrophyCount(trophies);
            rankDisplay.text = rank.ToString();

            // Reads .Value, so a league must exist for the current trophy count.
            var leagueVisuals = rankingService.Reference.GetLeagueVisuals(rankingService.Reference.GetLeagueForTrophyCount(trophies).Value);
            if(leagueVisuals != null)
            {
                rankPortrait.sprite = leagueVisuals.RankPortrait;
            }

            var minTrophies = rankingService.Reference.GetMinTrophiesForRank(rank);
            var maxTrophies = rankingService.Reference.GetMinTrophiesForRank(rank - 1);

            // When the lookup for rank - 1 returns -1, the bar is left exactly as it was before.
            if(maxTrophies == -1)
            {
                return;
            }

            var trophyCount = maxTrophies - minTrophies;
            var trophiesGained = trophies - minTrophies;

            // The bar must have at least one child, used as the template; each pip also needs its
            // own first child, the fill image toggled below.
            if(trophyBar.transform.childCount < trophyCount)
            {
                var child = trophyBar.transform.GetChild(0);

                var difference = trophyCount - trophyBar.transform.childCount;
                for(int i = 0; i < difference; i++)
                {
                    var newTrophy = Instantiate(child);
                    newTrophy.SetParent(trophyBar.transform, false);
                    newTrophy.transform.localScale = Vector3.one;
                }
            }

            // Example: a gap of 5 with 3 trophies gained activates pips 0 to 4 and fills pips 0 to
            // 2; pips past 4 left from an earlier, larger rank are hidden.
            for(int i = 0; i < trophyBar.transform.childCount; i++)
            {
                trophyBar.transform.GetChild(i).gameObject.SetActive(trophyCount > i);
                trophyBar.transform.GetChild(i).GetChild(0).gameObject.SetActive(trophiesGained > i);

                // Like the portrait above, colours are only applied when league visuals exist.
                if(leagueVisuals != null)
                {
                    trophyBar.transform.GetChild(i).GetComponent<Image>().color = leagueVisuals.RankColor;
                    trophyBar.transform.GetChild(i).GetChild(0).GetComponent<Image>().color = leagueVisuals.RankColor;
                }
            }
        }
    }


    // ======================================================================== //
}
