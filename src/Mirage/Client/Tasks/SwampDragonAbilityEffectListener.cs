/*
 * Plays a hero ability that fires bolts from the caster toward the tiles of its spawn effect. The
 * routine starts the hero animation and random audio, then waits animationToEffectTime. It fires
 * one bolt per spawn target without waiting for them, and reports completion boltToSpawnDuration
 * later.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using Pelsara.Framework.Core.ServiceLocator;
	using Pelsara.Framework.Routines;
	using Pelsara.Mirage.Pooling;
	using System;
	using System.Collections;
	using UnityEngine;
	using uiAudio = Pelsara.Framework.Audio;

	public class SwampDragonAbilityEffectListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		[SerializeField]
		private float animationToEffectTime = 0.5f;
		[SerializeField]
		private float boltToSpawnDuration = 0.3f;
		[SerializeField]
		private float boltDuration = 0.5f;
		[SerializeField]
		private float targetVerticalOffset = .1f;
		[SerializeField]
		private uiAudio.AudioGroup abilityAudio;
		[SerializeField]
		private VisualEffectsPoolDataItem boltEffect;

		public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// An empty affected-tile list finishes synchronously without animation or audio.
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// Bolt origin and targets come from the Spawn entry of the result, not from the
			// result's own tile list checked above.
			Results.IAbilityEffectData spawnEffectData = gameResult[Results.AbilityEffectType.Spawn];

			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			if (abilityAudio != null)
			{
				abilityAudio.PlayRandom();
			}

			yield return new WaitForSeconds(animationToEffectTime);

			var casterLocation = ServiceLocator.Service<IGrid>.Instance.CoordinatesToWorldPosition(spawnEffectData.FirstSourceTile.Coordinates);
			for (int i = 0; i < spawnEffectData.AffectedTiles.Count; i++)
			{
				var targetLocation = ServiceLocator.Service<IGrid>.Instance.CoordinatesToWorldPosition(spawnEffectData.AffectedTiles[i].Coordinates);
				FireBolt(casterLocation, targetLocation, boltEffect, 0.5f, targetVerticalOffset, duration: boltDuration);
			}

			// Completion waits only boltToSpawnDuration, not boltDuration. With the defaults,
			// onFinished runs 0.5 + 0.3 seconds after the routine starts, while bolts may still be
			// flying.
			yield return new WaitForSeconds(boltToSpawnDuration);

			onFinished();
		}
	}
}
