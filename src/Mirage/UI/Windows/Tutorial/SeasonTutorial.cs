/*
 * Shows a short sequence of fading steps when the ranking service reports that the season has
 * changed. On start it records the season reset. It then takes one of two paths: if the user has
 * bonus trophies, the bonus-stars step is followed by its explanation step; otherwise the single
 * new-season step is shown. Each step fades in, waits 0.5 s so the 0.4 s fade can finish, and then
 * waits for a tap. On tap it ends the step, fades it out, and moves on 0.1 s later. When the
 * tutorial ends, the object destroys itself.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
	public class SeasonTutorial : TutorialBase, IOnBackButtonPressed
	{
		[SerializeField]
		private string tutorialId;

		protected override string TutorialId
		{
			get
			{
				return this.tutorialId;
			}
		}

		public override bool IsAvailable
		{
			get
			{
				return this.rankingService.Reference.SeasonHasChanged();
			}
		}

		[SerializeField]
		private TutorialStep newSeasonStep;

		[SerializeField]
		private TutorialStep bonusStarsStep;

		[SerializeField]
		private TutorialStep bonusStarsExplained;

		protected TutorialWindow tutorialWidgets;

		private ServiceLocator.ServiceReference<IRankingService> rankingService;

		private ServiceLocator.ServiceReference<UserDataService> userData;

		private ServiceLocator.ServiceReference<Pelsara.Framework.Localization.ILocalizationService> localization;

		private void Awake()
		{
			// Fetched once in Awake. Every tap handler below goes through this window.
			this.tutorialWidgets = this.windowService.Reference.GetWindow<TutorialWindow>();
		}

		private void FadeStepIn(TutorialStep step)
		{
			// Activates the step and resets its alpha to 0 before tweening to 1 over 0.4 s, so
			// every step fades in from fully transparent.
			step.canvasGroup.gameObject.SetActive(true);
			step.canvasGroup.alpha = 0f;
			step.canvasGroup.DOFade(1f, 0.4f);
		}

		private void FadeStepOut(TutorialStep step)
		{
			// Deactivates the step only after its 0.4 s fade-out completes, so the fade stays
			// visible.
			DOTweenModuleUI.DOFade(step.canvasGroup, 0f, 0.4f).OnComplete(delegate
			{
				step.canvasGroup.gameObject.SetActive(false);
			});
		}

		protected override void OnTutorialStarted()
		{
			this.rankingService.Reference.UpdateStoredSeasonReset();
			// Any positive bonus-trophy count takes the two-step bonus path; zero or less shows
			// only the new-season step.
			if (this.userData.Reference.UserData.BonusTrophies > 0)
			{
				this.FadeStepIn(this.bonusStarsStep);
				Routine.WaitForSeconds(0.5f, new System.Action(this.StartBonusStars));
				return;
			}
			this.FadeStepIn(this.newSeasonStep);
			Routine.WaitForSeconds(0.5f, new System.Action(this.OnTutorialLoaded));
		}

		private void OnTutorialLoaded()
		{
			this.tutorialWidgets.TapToContinue(delegate
			{
				this.EndTutorialStep(this.newSeasonStep.description, 0, false);
				this.FadeStepOut(this.newSeasonStep);
				Routine.WaitForSeconds(0.1f, new System.Action(this.EndTutorial));
			});
		}

		private void StartBonusStars()
		{
			// Fills the localized text with the bonus-trophy count. For example, 3 bonus trophies
			// are placed into the string's first format slot.
			string message = string.Format(localization.Reference.GetString("ranking_newbonusstars", null), this.userData.Reference.UserData.BonusTrophies);
			this.bonusStarsStep.textBalloon.Instance.SetDescription(message);
			this.FadeStepIn(this.bonusStarsStep);
			Routine.WaitForSeconds(0.5f, new System.Action(this.OnBonusStarsOpen));
		}

		private void OnBonusStarsOpen()
		{
			this.tutorialWidgets.TapToContinue(delegate
			{
				this.EndTutorialStep(this.bonusStarsStep.description, 0, false);
				this.FadeStepOut(this.bonusStarsStep);
				Routine.WaitForSeconds(0.1f, new System.Action(this.StartBonusStarExplanation));
			});
		}

		private void StartBonusStarExplanation()
		{
			this.FadeStepIn(this.bonusStarsExplained);
			Routine.WaitForSeconds(0.5f, new System.Action(this.OnBonusStarsExplanation));
		}

		private void OnBonusStarsExplanation()
		{
			this.tutorialWidgets.TapToContinue(delegate
			{
				this.EndTutorialStep(this.bonusStarsExplained.description, 0, false);
				this.FadeStepOut(this.bonusStarsExplained);
				Routine.WaitForSeconds(0.1f, new System.Action(this.EndTutorial));
			});
		}

		protected override void OnTutorialEnded()
		{
			// Unity's overloaded null check also catches an object that has already been
			// destroyed.
			if (base.gameObject == null)
			{
				return;
			}
			// The 0.6 s delay outlasts the 0.4 s fade-out of the last step.
			UnityEngine.Object.Destroy(base.gameObject, 0.6f);
		}

		/// <summary>
		/// Back presses are ignored while this tutorial is shown.
		/// </summary>
		public void OnBackButtonPressed()
		{
		}
	}
}
