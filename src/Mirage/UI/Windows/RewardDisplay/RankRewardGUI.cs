/*
 * Animates the trophy and rank change from a ranked match. Setup turns the old and new trophy
 * counts into an ordered list of steps and draws the starting rank with SetRank. ShowEnumerator
 * then plays those steps, moving the trophy bar, firing animator triggers and playing sounds, and
 * finally waits for user input. currentTrophyCount is shared: Setup seeds it with the old count,
 * ShowEnumerator moves it by one per trophy step, and the rank event handlers redraw the rank from
 * it. Gaining trophies moves the rank number down toward 1.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Ranking;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Window = Pelsara.Framework.UserInterface.Window;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class RankRewardGUI : BaseRewardGUI
    {
        /// <summary>
        /// Steps queued by Setup and replayed in order by ShowEnumerator, each driving one bar,
        /// animator or sound action.
        /// </summary>
        private enum RankAnimationStep
        {
            GainTrophy = 0,
            LoseTrophy = 1,
            GainRank = 2,
            LoseRank = 3,
            NoChange = 4,
            GainBonusTrophy = 5
        }

        [SerializeField]
        private TrophyBar trophyBar;

        [SerializeField]
        private TextMeshProUGUI rankText;

        [SerializeField]
        private Image rankIcon;

        [SerializeField]
        private Animator rankingAnimator;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string gainTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string loseTrigger;

        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string noChangeTrigger;

        [SerializeField]
        private AudioGroup gainStarSound;

        [SerializeField]
        private AudioGroup loseStarSound;

        [SerializeField]
        private AudioGroup gainRankSound;

        [SerializeField]
        private AudioGroup loseRankSound;

        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();

        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();

        private List<RankAnimationStep> rankSequence;

        /// <summary>
        /// Trophy count the display currently reflects; it starts at the old count and changes by
        /// one for each trophy step played.
        /// </summary>
        private int currentTrophyCount;

        public override void Setup(Reward currentReward)
        {
            // If the reward is not a RankReward, the as-cast gives null and the property reads
            // below throw.
            RankReward rankReward = currentReward as RankReward;
            rankSequence = new List<RankAnimationStep>();
            bool isGaining = rankReward.OldTrophyCount < rankReward.NewTrophyCount;
            bool isLosing = rankReward.OldTrophyCount > rankReward.NewTrophyCount;
            // With equal counts direction is -1, but the loop below then runs zero times, so it
            // has no effect.
            int direction = (isGaining ? 1 : (-1));
            int trophyDifference = Mathf.Abs(rankReward.NewTrophyCount - rankReward.OldTrophyCount);
            currentTrophyCount = rankReward.OldTrophyCount;
            // An unchanged count queues a single NoChange step, except at rank 1, where nothing is
            // queued.
            if (trophyDifference == 0 && rankingService.Reference.GetRankForTrophyCount(rankReward.NewTrophyCount) != 1)
            {
                rankSequence.Add(RankAnimationStep.NoChange);
            }
            // Example: old 10 and new 13 give direction 1 and three passes. The pass from 10 to 11
            // queues GainTrophy, and the passes from 11 to 12 and from 12 to 13 queue
            // GainBonusTrophy. A pass that crosses a rank boundary appends GainRank after its
            // trophy step.
            for (int i = 0; i < trophyDifference; i++)
            {
                int fromTrophies = currentTrophyCount + i * direction;
                int toTrophies = fromTrophies + direction;
                int fromRank = rankingService.Reference.GetRankForTrophyCount(fromTrophies);
                int toRank = rankingService.Reference.GetRankForTrophyCount(toTrophies);
                // Every gained trophy after the first is treated as a bonus trophy.
                bool isBonus = isGaining && i > 0;
                // When losing, the rank drop is queued before that pass's trophy step, while a
                // gained rank is queued after it.
                if (fromRank != toRank && !isGaining)
                {
                    rankSequence.Add(RankAnimationStep.LoseRank);
                }
                if (isBonus)
                {
                    rankSequence.Add(RankAnimationStep.GainBonusTrophy);
                }
                else if (isGaining)
                {
                    rankSequence.Add(RankAnimationStep.GainTrophy);
                }
                else if (isLosing)
                {
                    rankSequence.Add(RankAnimationStep.LoseTrophy);
                }
                if (fromRank != toRank && isGaining)
                {
                    rankSequence.Add(RankAnimationStep.GainRank);
                }
            }
            // The starting state is drawn from the old count in the gaining layout, whatever the
            // direction.
            SetRank(currentTrophyCount, gaining: true);
        }

        /// <summary>
        /// Redraws the rank text, league visuals and trophy bar for a trophy count. With gaining
        /// true, the bar measures progress from the current rank's minimum toward rank - 1; with
        /// false, it is measured against the minimum of rank + 1.
        /// </summary>
        private void SetRank(int trophyAmount, bool gaining)
        {
            int rankForTrophyCount = rankingService.Reference.GetRankForTrophyCount(trophyAmount);
            // Example: 22 trophies at rank 5, with a minimum of 20 and a rank 4 minimum of 25,
            // give a bar of 2 out of 5 when gaining.
            int nextRank = (gaining ? (rankForTrophyCount - 1) : (rankForTrophyCount + 1));
            int minTrophiesForRank = rankingService.Reference.GetMinTrophiesForRank(rankForTrophyCount);
            int minTrophiesForNextRank = rankingService.Reference.GetMinTrophiesForRank(nextRank);
            LeagueDataItem leagueVisuals = rankingService.Reference.GetLeagueVisuals(rankingService.Reference.GetLeagueForTrophyCount(trophyAmount).Value);
            int maxTrophies;
            // A next rank at or beyond LowestRank is clamped to it, and the bar gets a fixed size
            // of 2.
            if (nextRank >= rankingService.Reference.LowestRank)
            {
                nextRank = rankingService.Reference.LowestRank;
                maxTrophies = 2;
            }
            else if (nextRank >= 1)
            {
                maxTrophies = Mathf.Abs(minTrophiesForNextRank - minTrophiesForRank);
            }
            else
            {
                // Beyond rank 1 there is nothing to progress toward, so the bar is empty and
                // pending steps are dropped. ShowEnumerator rereads Count on each pass, so a clear
                // during playback ends the sequence.
                maxTrophies = 0;
                rankSequence.Clear();
            }
            // The label shows the league rank of the current rank's minimum when gaining, and of
            // the next rank's minimum when losing.
            rankText.text = (gaining ? rankingService.Reference.ConvertTrophiesToLeagueRank(minTrophiesForRank).ToString() : rankingService.Reference.ConvertTrophiesToLeagueRank(minTrophiesForNextRank).ToString());
            // Without league visuals, the icon and bar colour keep their previous values.
            if (leagueVisuals != null)
            {
                rankIcon.sprite = leagueVisuals.RankPortrait;
                trophyBar.SetColor(leagueVisuals.RankColor);
            }
            // Mathf.Min caps the filled count at the bar size, so trophies beyond the span show as
            // a full bar.
            int currentTrophies = trophyAmount - (gaining ? minTrophiesForRank : minTrophiesForNextRank);
            trophyBar.SetTrophies(Mathf.Min(currentTrophies, maxTrophies), maxTrophies);
        }

        private void GainRank()
        {
            rankingAnimator.SetTrigger(gainTrigger);
        }

        private void GainRankAnimationEvent()
        {
            // Redraws for a gain from currentTrophyCount, so the result reflects every trophy step
            // ShowEnumerator has applied before this runs.
            SetRank(currentTrophyCount, gaining: true);
        }

        private void LoseRank()
        {
            rankingAnimator.SetTrigger(loseTrigger);
        }

        private void LoseRankAnimationEvent()
        {
            // Same as the gain handler but in the losing layout, measured against the rank below.
            SetRank(currentTrophyCount, gaining: false);
        }

        private void ShowNoChange()
        {
            rankingAnimator.SetTrigger(noChangeTrigger);
        }

        public override IEnumerator ShowEnumerator()
        {
            // rankSequence is null only when Setup has not run on this instance.
            if (rankSequence == null)
            {
                Debug.LogError("Something went wrong while displaying the Rank");
                yield break;
            }
            yield return new WaitForSeconds(1.1f);
            for (int i = 0; i < rankSequence.Count; i++)
            {
                switch (rankSequence[i])
                {
                    // Delays differ by step: 0.5 s for a trophy, 1.2 s for a bonus trophy or a
                    // rank change, and 0.6 s for a lost trophy or no change.
                    case RankAnimationStep.GainTrophy:
                        trophyBar.GainTrophy();
                        // Counting here keeps currentTrophyCount in step with the bar before a
                        // later rank event redraws from it.
                        currentTrophyCount++;
                        PlayGainStarSound();
                        yield return new WaitForSeconds(0.5f);
                        break;
                    case RankAnimationStep.GainBonusTrophy:
                        trophyBar.GainBonusTrophy();
                        currentTrophyCount++;
                        PlayGainStarSound();
                        yield return new WaitForSeconds(1.2f);
                        break;
                    case RankAnimationStep.LoseTrophy:
                        trophyBar.LoseTrophy();
                        currentTrophyCount--;
                        PlayLoseStarSound();
                        yield return new WaitForSeconds(0.6f);
                        break;
                    case RankAnimationStep.GainRank:
                        GainRank();
                        PlayGainRankSound();
                        yield return new WaitForSeconds(1.2f);
                        break;
                    case RankAnimationStep.LoseRank:
                        LoseRank();
                        PlayLoseRankSound();
                        yield return new WaitForSeconds(1.2f);
                        break;
                    case RankAnimationStep.NoChange:
                        ShowNoChange();
                        yield return new WaitForSeconds(0.6f);
                        break;
                }
            }
            yield return Routine.WaitForSeconds(1f);
            yield return WaitForUserInput();
        }

        public override IEnumerator HideEnumerator()
        {
            yield break;
        }

        private void PlayGainStarSound()
        {
            gainStarSound.PlayRandom();
        }

        private void PlayLoseStarSound()
        {
            loseStarSound.PlayRandom();
        }

        private void PlayGainRankSound()
        {
            gainRankSound.PlayRandom();
        }

        private void PlayLoseRankSound()
        {
            loseRankSound.PlayRandom();
        }
    }
}
