/*
 * Shows a card that was played as a large card with a show and hide animation, while a focus
 * transform points toward the target tile. Results are filtered for this controller's player, and
 * each one starts a routine. The result's finish callback fires when the routine ends. A static
 * entry point runs the same animation through the last instance that ran Awake. The display time
 * grows with the length of the ability description.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Data;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using Pelsara.Framework.Core.ServiceLocator;
using DG.Tweening;
using UnityEngine;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class OpponentCardDisplayController : PlayerDisplayController
	{
		/// <summary>
		/// Set in Awake, so the most recently awakened instance serves PlayCardAnimation.
		/// </summary>
		private static OpponentCardDisplayController instance;

		[SerializeField] private Transform cardRoot = null;
		[SerializeField] private float cardScale;
		[SerializeField] private Transform focusTransform = null;
		[SerializeField] private float centerToTargetAnimation;
		[SerializeField] private Animator cardAnimator = null;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string showCardTrigger;
		[SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)] private string hideCardTrigger;
		[SerializeField, AnimatorState] private string showCardState;
		[SerializeField] private float minShowCardDuration = 1.0f;
		[SerializeField] private float maxShowCardDuration = 3.0f;
		private Vector3 focusCenterPosition;

		private readonly ServiceReference<VisualsManager> visualsManager = null;
		private readonly ServiceReference<IWindowService> windowService = null;
		private readonly ServiceReference<IGrid> grid = null;

		private void Awake()
		{
			// The focus transform's starting local position is the center that later lerps start
			// from.
			focusCenterPosition = focusTransform.localPosition;
			instance = this;
		}

		protected override void OnGameInitialized()
		{
			base.OnGameInitialized();

			resultQueue.AddResultListener<CardPlayed>(OnCardPlayed, IsPlayerMe);
		}

		private void OnCardPlayed(CardPlayed result, System.Action finishTask)
		{
			// finishTask is attached to the routine's end, so this result counts as handled only
			// once the animation completes.
			Routine.Start(CardPlayedAnimation(result.Tile, result.Card), this).OnEndedEvent += finishTask;
		}

		public static Routine PlayCardAnimation(Tile target, Visualizers.IVisualizableAsCard card)
		{
			return Routine.Start(instance.CardPlayedAnimation(target, card), instance);
		}

		private IEnumerator CardPlayedAnimation(Tile target, Visualizers.IVisualizableAsCard card)
		{
			CardVisuals visuals = visualsManager.Reference.GetCardVisuals(card, CardVisuals.Size.Big);
			// worldPositionStays false keeps the visuals' local pose when moved under the card
			// root.
			visuals.transform.SetParent(cardRoot, false);
			visuals.transform.localScale = Vector3.one * cardScale;

			cardAnimator.SetTrigger(showCardTrigger);
			Routine playingState = cardAnimator.WaitForStateFinish(showCardState);

			float complexity = 0;
			if(card.Ability != null)
			{
				// Maps description length onto 0–1: 50 characters or fewer gives 0, 75 gives 0.5,
				// and 100 or more gives 1.
				complexity = Mathf.InverseLerp(50, 100, card.Ability.Description.Length);
			}
			complexity = Mathf.Clamp(complexity, 0, 1);
			// With the defaults of 1 and 3, a complexity of 0.5 waits 2 seconds before the hide
			// trigger. This timer runs separately from the loop below.
			Routine.WaitForSeconds(Mathf.Lerp(minShowCardDuration, maxShowCardDuration, complexity), ()=> cardAnimator.SetTrigger(hideCardTrigger));

			// A null target, such as a card played with no tile, aims at the fixed UI point (2.5,
			// 3).
			Vector3 targetUIPosition = (target == null ? new Vector3(2.5f, 3) : grid.Reference.CoordinatesToUIPosition(target.Coordinates));

			while(playingState.Running)
			{
				// The lerp factor is constant, so every frame sets the same fraction of the way
				// from center to target.
				focusTransform.localPosition = Vector3.Lerp(focusCenterPosition, targetUIPosition, centerToTargetAnimation);
				yield return null;
			}

			// Visuals go back to the manager only after the show state finishes.
			visualsManager.Reference.ReleaseCardVisuals(visuals);
		}
	}
}
