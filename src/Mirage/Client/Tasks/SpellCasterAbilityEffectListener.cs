/*
 * Plays the visual sequence for a spell-casting hero ability that puts a card onto the board.
 * OnResultActivated finishes at once when the result carries no card identifier; otherwise it
 * starts a routine that loops the caster's ability animation and plays the audio. That routine
 * then yields to either the opponent card display or a local card animation, and reports
 * completion afterwards. For the local player, the card comes from the hand when it is found
 * there. Otherwise a temporary visual is built from the card template, shown at the bin and
 * released at the end.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using Framework.Core.ServiceLocator;
	using Framework.Routines;
	using Graphics;
	using Pelsara.Mirage.Client.Results;
	using Pelsara.Mirage.Configs.Players;
	using Pooling;
	using System;
	using System.Collections;
	using UI.Windows.Gameplay;
	using UnityEngine;
	using EmbeddCardTemplate = Configs.Cards.CardTemplate;
	using LobbyCard = Pelsara.Mirage.UI.Visualizers.CardVisuals;
	using RefCardManager = Pelsara.Framework.Core.ServiceLocator.ServiceReference<ICardConfigManager>;
	using RefPlayerCards = Pelsara.Framework.Core.ServiceLocator.ServiceReference<Pelsara.Mirage.UI.Windows.Gameplay.PlayerCardVisualsController>;
	using uiAudio = Pelsara.Framework.Audio;

	public class SpellCasterAbilityEffectListener : GenericEffectListener
	{
		private RefCardManager cardConfigManager;
		private RefPlayerCards playerCardVisuals;
		[SerializeField]
		private float endAbilityDelay = 0.5f;
		[SerializeField]
		private uiAudio.AudioContext abilityAudio;

		[SerializeField]
		private int playerCardPopupHeight = 500;
		[SerializeField]
		private float playerCardPopupDuration = 0.3f;
		[SerializeField]
		private float playerCardPopupToPlayTime = 1.0f;

		[SerializeField]
		private float playerCardPlayDuration = 0.5f;
		[SerializeField]
		private float playerCardPlayToFinishTime = 0.1f;

		public override bool ShowTrigger => true;
		public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// With no card identifier there is nothing to show, so the callback runs synchronously
			// and no routine is started.
			if (gameResult.GenericValue.IsNullOrEmpty())
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
		{
			HeroPawn casterPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;

			//start ability animation loop
			casterPawn.StartAbilityLoop(2, 3, 4);
			if (abilityAudio != null)
			{
				abilityAudio.Play();
			}

			// Remote players' cards are shown through the shared opponent display, while local
			// players get the hand or bin animation below.
			if (gameResult.Player.GetPlayerType() == PlayerType.RemotePlayer)
			{
				yield return ShowRemotePlayerEffect(gameResult);
			}
			else
			{
				yield return ShowLocalPlayerEffect(gameResult);
			}

			// This is scheduled rather than awaited, so audio stops and onFinished runs right
			// away. The pawn returns to idle endAbilityDelay seconds after the listener has
			// already reported completion.
			Routine.WaitForSeconds(endAbilityDelay, delegate
			{
				//return to idle
				casterPawn.EndAbilityLoop(2, 3, 4);
			});
			if (abilityAudio != null)
			{
				abilityAudio.Stop();
			}
			onFinished();
		}

		private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult)
		{
			// The template is requested at level 1 and its Level is then overwritten with
			// GenericAmount, so the displayed level comes from the result.
			var cardTemplate = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, 1);
			cardTemplate.Level = gameResult.GenericAmount;

			yield return OpponentCardDisplayController.PlayCardAnimation(gameResult.AffectedTile, cardTemplate);
		}

		private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult)
		{
			var isInHand = false;

			// Find matches either the template identifier or the card instance identifier against
			// GenericValue and takes the first hit; a null result means the card must be built
			// from its template.
			var draw = gameResult.Player.Hand.Find(
					c => c.TemplateID == gameResult.GenericValue || c.Id == gameResult.GenericValue);

			Pelsara.Mirage.UI.Visualizers.CardVisuals visuals;
			if (draw != null)
			{
				//copy card
				visuals = visualsManager.Reference.GetPersistentCardVisuals(draw);
				isInHand = true;
			}
			else
			{
				//create new card
				var template = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, gameResult.GenericAmount);
				visuals = visualsManager.Reference.GetCardVisuals(template, LobbyCard.Size.Big);
				//try to spawn at bin
				isInHand = false;
			}
			// Hand cards rise from where they already are, by playerCardPopupHeight in local
			// units, for example from y = -200 to y = 300. New cards appear at the bin anchor at
			// 0.7 scale instead.
			if (!isInHand)
			{
				playerCardVisuals.Reference.BinController.ShowExtractCard();
				visuals.ShowAt(playerCardVisuals.Reference.BinController.CardAnchor, Vector3.zero, 0.7f);
			}
			else
			{
				//animate to popup position
				visuals.AnimateTo(
				playerCardPopupDuration,
				scale: Vector3.one * 0.7f,
				offset: visuals.transform.localPosition + playerCardPopupHeight * Vector3.up);
			}

			yield return new WaitForSeconds(playerCardPopupToPlayTime);

			if (!isInHand)
			{
				playerCardVisuals.Reference.BinController.HideExtractCard();
			}
			//show card on grid
			AnimateCardOnGrid.PlayCardOnGridUnit(visuals, gameResult.AffectedTile, playerCardPlayDuration);

			yield return new WaitForSeconds(playerCardPlayToFinishTime);
			// Only the template-built visual is released; the persistent visual of a hand card is
			// left for its owner.
			if (isInHand == false)
			{
				visualsManager.Reference.ReleaseCardVisuals(visuals);
			}
		}
	}
}
