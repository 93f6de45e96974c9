/*
 * Plays an undead hero ability that loops the caster's animation and, for a local player, brings a
 * card onto a grid tile. OnResultActivated finishes at once without a card identifier. Otherwise
 * the routine starts the loop and waits animationToEffectTime. For a non-remote player it then
 * yields to the card sequence before ending the loop and reporting completion. The card comes from
 * the hand when found there; otherwise a template-built visual appears at the bin and is released
 * afterwards.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using Framework.Core.ServiceLocator;
	using Framework.Routines;
	using Graphics;
	using Pelsara.Mirage.Client.Results;
	using Pelsara.Mirage.Configs.Players;
	using System;
	using System.Collections;
	using UI.Windows.Gameplay;
	using UnityEngine;
	using EmbeddCardTemplate = Configs.Cards.CardTemplate;
	using LobbyCard = Pelsara.Mirage.UI.Visualizers.CardVisuals;
	using RefCardManager = Pelsara.Framework.Core.ServiceLocator.ServiceReference<ICardConfigManager>;
	using RefPlayerCards = Pelsara.Framework.Core.ServiceLocator.ServiceReference<Pelsara.Mirage.UI.Windows.Gameplay.PlayerCardVisualsController>;

	public class UndeadHeroAbilityEffectListener : GenericEffectListener
	{
		private RefCardManager cardConfigManager;
		private RefPlayerCards playerCardVisuals;
		[SerializeField]
		private float animationToEffectTime;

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
			// Without a card identifier, the callback runs synchronously and no routine starts.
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

			//start animation loop
			casterPawn.StartAbilityLoop(2);

			yield return new WaitForSeconds(animationToEffectTime);
			// Remote players get only the animation loop; no card is shown for them.
			if (gameResult.Player.GetPlayerType() != PlayerType.RemotePlayer)
			{
				yield return ShowLocalPlayerEffect(gameResult);
			}

			// The loop ends as soon as the card sequence returns, directly before onFinished.
			casterPawn.EndAbilityLoop(2);
			onFinished();
		}

		private IEnumerator ShowRemotePlayerEffect(GenericAbilityEffectResult gameResult)
		{
			// The card level is requested directly as GenericAmount.
			var cardTemplate = cardConfigManager.Reference.GetCardTemplate(gameResult.GenericValue, gameResult.GenericAmount);

			yield return OpponentCardDisplayController.PlayCardAnimation(gameResult.AffectedTile, cardTemplate);
		}

		private IEnumerator ShowLocalPlayerEffect(GenericAbilityEffectResult gameResult)
		{
			var isInHand = false;

			// The lookup accepts a match on either the template identifier or the instance
			// identifier; the first hit wins, and null leads to building a new visual.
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
			// Template-built cards appear at 0.7 scale at the bin anchor. Hand cards instead rise
			// by playerCardPopupHeight local units, for example y = -200 to y = 300, over
			// playerCardPopupDuration.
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
				// The bin's extract state is shown and hidden only around template-built cards.
				playerCardVisuals.Reference.BinController.HideExtractCard();
			}
			//show card on grid
			AnimateCardOnGrid.PlayCardOnGridUnit(visuals, gameResult.AffectedTile, playerCardPlayDuration);

			yield return new WaitForSeconds(playerCardPlayToFinishTime);
			// Only the temporary template-built visual is returned here; a hand card's persistent
			// visual is not released.
			if (isInHand == false)
			{
				visualsManager.Reference.ReleaseCardVisuals(visuals);
			}
		}
	}
}
