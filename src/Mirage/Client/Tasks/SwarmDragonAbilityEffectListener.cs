/*
 * Plays a hero ability that can move the hero one tile and heals a set of tiles with bolts,
 * effects and number popups. The routine reads the Heal and Move entries of the result, starts the
 * hero animation and audio, and optionally sends the hero to the move destination. It then walks
 * the heal targets one at a time. For each target it schedules a bolt, a healing effect and a
 * popup on independent timers before stepping to the next target. Completion is reported after a
 * final popupToFinishTime wait.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using Pelsara.Framework.Core.ServiceLocator;
	using Pelsara.Framework.Routines;
	using Pelsara.Mirage.Graphics;
	using Pelsara.Mirage.Pooling;
	using System;
	using System.Collections;
	using UnityEngine;
	using uiAudio = Pelsara.Framework.Audio;

	public class SwarmDragonAbilityEffectListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		[SerializeField]
		private float animationStartupTime = 0.1f;
		[SerializeField]
		private float timeBeforeHealEffect = 0.1f;
		[SerializeField]
		private float timeBeforeBolt = 0.2f;
		[SerializeField]
		private float timeBeforeEffect = 0.2f;
		[SerializeField]
		private float boltDuration = 0.5f;
		[SerializeField]
		private float animationToEffectTime = 0.5f;
		[SerializeField]
		private float effectToPopupTime = 0.3f;
		[SerializeField]
		private float popupToFinishTime = 0.5f;
		[SerializeField]
		private float startHeightOffset = .1f;
		[SerializeField]
		private uiAudio.AudioGroup abilityAudio;
		[SerializeField]
		private VisualEffectsPoolDataItem flyEffect;
		[SerializeField]
		private VisualEffectsPoolDataItem boltEffect;
		[SerializeField]
		private VisualEffectsPoolDataItem healingEffect;

		public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// An empty affected-tile list finishes synchronously without animation.
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			Results.IAbilityEffectData healEffectData = gameResult[Results.AbilityEffectType.Heal];
			Results.IAbilityEffectData moveEffectData = gameResult[Results.AbilityEffectType.Move];

			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			if (abilityAudio != null)
			{
				abilityAudio.PlayRandom();
			}

			yield return new WaitForSeconds(animationStartupTime);

			// Without move data the hero stays on the result's source tile, whose ability animation
			// played above.
			HeroVisuals hero = visualsManager.Reference.GetHeroVisuals((moveEffectData != null ? moveEffectData.FirstSourceTile : gameResult.SourceTile).Hero);

			// The destination is the second move tile, so a move entry with fewer than two tiles
			// leaves the hero in place. The empty callback means the move is not awaited and runs
			// alongside the heals.
			if (moveEffectData != null && moveEffectData.AffectedTiles.Count > 1)
			{
				hero.MoveUnit(moveEffectData.AffectedTiles[1], delegate
				{ });
			}

			yield return new WaitForSeconds(timeBeforeHealEffect);

			// The three timers inside are each measured from the start of this iteration, not
			// chained to one another.
			for (int i = 0; i < healEffectData.AffectedTiles.Count; i++)
			{
				// The target position is copied into a variable declared inside the loop so each
				// delayed callback keeps its own tile rather than one shared value.
				Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(healEffectData.AffectedTiles[i]).transform.position;

				Routine.WaitForSeconds(timeBeforeBolt, delegate
				{
					FireBolt(
						hero.SpawnedPawn.transform.position + Vector3.up * startHeightOffset,
						targetPosition,
						boltEffect,
						0.5f,
						0.1f,
						0f,
						boltDuration);
				});

				Routine.WaitForSeconds(timeBeforeEffect, delegate
				{
					SpawnEffectAtPosition(targetPosition, healingEffect, 0.1f);
				});

				// The amount is read now for index i, because the loop counter has moved on by the
				// time the popup callback runs.
				int healAmount = healEffectData.GetAmount(i);
				Routine.WaitForSeconds(effectToPopupTime, delegate
				{
					ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, healAmount);
				});

				// Iterations are spaced by the pawn's move time per unit, for example MoveSpeed 4
				// gives 0.25 seconds between targets.
				yield return new WaitForSeconds(1f / hero.SpawnedPawn.MoveSpeed);
			}

			yield return new WaitForSeconds(popupToFinishTime);
			onFinished();
		}
	}
}
