/*
 * Animates a player's trophy and rank change after a match. SetupUserDataUpdate turns the old and
 * new trophy counts into an ordered list of steps and shows the starting bar. StartRankSequence
 * then plays those steps in a coroutine and finally hands over the supplied callback.
 * OnWindowInitialized must run first, since SetRank looks bars up by size. The rank triggers only
 * start the animator, while GainRankAnimationEvent and LoseRankAnimationEvent redraw the bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Pelsara.Mirage.UI.Widgets.Ranking
{
	public class RankingDisplay : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField] private TrophyBar[] trophyBars;
		/// <summary>
		/// Bars keyed by their numberOfTrophies; a rank whose trophy span has no matching bar is
		/// not drawn.
		/// </summary>
		private Dictionary<int, TrophyBar> trophyBarsPerAmount;
		

		/// <summary>
		/// Trophy count as currently shown; starts at the old count and is stepped by each trophy
		/// step.
		/// </summary>
		private int currentTrophyCount;
		private TrophyBar selectedBar;
		private List<RankAnimationStep> rankSequence;

		[SerializeField] private Text rankText;
		[SerializeField] private Animator rankingAnimator;

		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string gainTrigger;

		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string loseTrigger;
		
		private ServiceReference<IRankingService> rankingService;
		private ServiceReference<IWindowService> windowService;
		
		private System.Action callback;
		
		public enum RankAnimationStep
		{
			GainTrophy,
			LoseTrophy,
			GainRank,
			LoseRank
		}

		
		public void OnWindowInitialized(Window window)
		{
			trophyBarsPerAmount = new Dictionary<int, TrophyBar>();
			for (int i = 0; i < trophyBars.Length; i++)
			{
				// If two bars share a size, the later one in the array wins.
				trophyBarsPerAmount[trophyBars[i].numberOfTrophies] = trophyBars[i];
			}
		}
		
		public void SetupUserDataUpdate(UserDataUpdate userDataUpdate)
		{
			currentTrophyCount = userDataUpdate.OldTrophyCount;
			rankSequence = new List<RankAnimationStep>();
			
			// Check what we have to animate
			bool movingUp = userDataUpdate.OldTrophyCount < userDataUpdate.NewTrophyCount;
			int direction = movingUp ? 1 : -1;
			int amountOfTrophiesToGo = Mathf.Abs(userDataUpdate.NewTrophyCount - userDataUpdate.OldTrophyCount);
			for (int i = 0; i < amountOfTrophiesToGo; i++)
			{
				int trophyCount = userDataUpdate.OldTrophyCount + (i * direction);
				int trophyCountNext = trophyCount + direction;
				
				int rankCurrent = rankingService.Reference.GetRankForTrophyCount(trophyCount);
				int rankNext = rankingService.Reference.GetRankForTrophyCount(trophyCountNext);
				
				// When losing, the rank drops before the trophy step, and when gaining it rises
				// after it. For example, old 9 and new 11 with a rank boundary between 10 and 11
				// gives GainTrophy, GainTrophy, GainRank. Equal counts give an empty list.
				if (rankCurrent != rankNext && !movingUp)
				{
					rankSequence.Add(RankAnimationStep.LoseRank);
				}
				
				if (movingUp)
					rankSequence.Add(RankAnimationStep.GainTrophy);
				else
					rankSequence.Add(RankAnimationStep.LoseTrophy);
				
				if (rankCurrent != rankNext && movingUp)
				{
					rankSequence.Add(RankAnimationStep.GainRank);
				}
			}
			
			SetRank(currentTrophyCount, true);
		}
		
		public void StartRankSequence(System.Action callback)
		{
			this.callback = callback;
			Routine.Start(RankSequenceEnumerator());
		}

		/// <summary>
		/// Shows the bar for the span between this rank and its neighbour: gaining takes rank - 1
		/// as the next rank, losing takes rank + 1. For example, gaining at 12 trophies in a rank
		/// starting at 10, whose next rank starts at 15, picks the 5-trophy bar filled to 2.
		/// </summary>
		private void SetRank(int trophyAmount, bool gaining)
		{
			int rank = rankingService.Reference.GetRankForTrophyCount(trophyAmount);
			int nextRank = gaining ? rank - 1 : rank + 1;
			int minTrophyCount = rankingService.Reference.GetMinTrophiesForRank(rank);
			int nextMinTrophyCount = rankingService.Reference.GetMinTrophiesForRank(nextRank);
			int maxTrophyCount = Mathf.Abs(nextMinTrophyCount - minTrophyCount);

			for (int i = 0; i < trophyBars.Length; i++)
			{
				// Hides every bar first so at most one stays visible.
				trophyBars[i].gameObject.SetActive(false);
			}

			if (!trophyBarsPerAmount.TryGetValue(maxTrophyCount, out selectedBar))
			{
				Debug.Log("There is no trophy bar with " + maxTrophyCount + " trophies", this);
				return;
			}
			
			// Losing shows the neighbouring rank number and fills from that rank's threshold.
			rankText.text = gaining ? rank.ToString() : nextRank.ToString();
			selectedBar.gameObject.SetActive(true);
			selectedBar.SetTrophies(trophyAmount - (gaining ? minTrophyCount : nextMinTrophyCount), maxTrophyCount);
		}

		private void GainRank()
		{
			rankingAnimator.SetTrigger(gainTrigger);
		}
		
		private void GainRankAnimationEvent()
		{
			SetRank(currentTrophyCount, true);
		}
		
		private void LoseRank()
		{
			rankingAnimator.SetTrigger(loseTrigger);
		}
		
		private void LoseRankAnimationEvent()
		{
			SetRank(currentTrophyCount, false);
		}
		
		private IEnumerator RankSequenceEnumerator()
		{
			// Without a prior SetupUserDataUpdate the callback still runs, so the caller's
			// sequence continues.
			if (rankSequence == null)
			{
				callback?.Invoke();
				Debug.LogError("Something went wrong while displaying the Rank");
				yield break;
			}

			yield return new WaitForSeconds(1.1f);
			
			for (int i = 0; i < rankSequence.Count; i++)
			{
				switch (rankSequence[i])
				{
					case RankAnimationStep.GainTrophy:
						selectedBar.GainTrophy();
						// Each trophy step updates currentTrophyCount, so a later rank animation
						// event redraws at the new count.
						currentTrophyCount++;
						yield return new WaitForSeconds(0.5f);
						break;
					case RankAnimationStep.LoseTrophy:
						selectedBar.LoseTrophy();
						currentTrophyCount--;
						yield return new WaitForSeconds(0.6f);
						break;
					case RankAnimationStep.GainRank:
						GainRank();
						yield return new WaitForSeconds(1.2f);
						break;
					case RankAnimationStep.LoseRank:
						LoseRank();
						yield return new WaitForSeconds(1.2f);
						break;
				}
			}
			
			Routine.WaitForSeconds(1, callback);
		}
	}
}
