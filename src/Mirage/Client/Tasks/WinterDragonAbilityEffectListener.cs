/*
 * Plays a hero ability that sends one bolt along a line of destroyed tiles and releases mana bolts
 * from each. The routine reads the Destroy and GainMana entries, starts the hero animation and
 * audio, and fires a single speed-based bolt from the source to the last destroyed tile. It then
 * walks the destroyed tiles in order, scheduling each hit effect and its mana bolts so they line
 * up with the bolt's travel. Completion is reported after the last tile's wait, or at once when
 * nothing is destroyed.
 */
namespace Pelsara.Mirage.Client.Tasks
{
	using Pelsara.Framework.Core.ServiceLocator;
	using Pelsara.Framework.Routines;
	using Pelsara.Mirage.Client.Board;
	using Pelsara.Mirage.Pooling;
	using System;
	using System.Collections;
	using System.Linq;
	using UnityEngine;
	using uiAudio = Pelsara.Framework.Audio;

	public class WinterDragonAbilityEffectListener : GenericEffectListener
	{
		public override bool ShowTrigger => true;

		[SerializeField]
		private float speed = 1.0f;
		[SerializeField]
		private float timeBeforeDestroyEffect = 0.1f;

		[Header("Mana Effect")]
		[SerializeField]
		private float timeBeforeManaEffect = 0.1f;
		[SerializeField]
		private float manaBoltDuration = 0.5f;
		[SerializeField]
		private float manaBoltOffsetRandom = 0.6f;
		[SerializeField]
		private float manaEffectStagger = 0.086f;
		[SerializeField]
		private uiAudio.AudioGroup abilityAudio;

		[Header("Bolt Effect")]
		[SerializeField]
		private VisualEffectsPoolDataItem boltEffect;
		[Header("Hit Effect")]
		[SerializeField]
		private VisualEffectsPoolDataItem hitEffect;
		[SerializeField]
		private float heightOffset;

		public override void OnResultActivated(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			// There is no empty-result check; an empty Destroy list skips straight to onFinished.
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(Results.GenericAbilityEffectResult gameResult, Action onFinished)
		{
			Results.IAbilityEffectData destroyEffectData = gameResult[Results.AbilityEffectType.Destroy];
			Results.IAbilityEffectData managainedData = gameResult[Results.AbilityEffectType.GainMana];

			//show effect
			TriggerHeroAbilityAnimation(gameResult.SourceTile);
			if (abilityAudio != null)
			{
				abilityAudio.PlayRandom();
			}

			//show bolts
			//after some time show destroy effect
			//after that show mana
			if (destroyEffectData.AffectedTiles.Count > 0)
			{
				Vector3 initialLocation = visualsManager.Reference.GetTileVisuals(destroyEffectData.FirstSourceTile).transform.position;
				Vector3 targetLocation = visualsManager.Reference.GetTileVisuals(destroyEffectData.AffectedTiles.Last()).transform.position;

				// Travel time comes from speed, with a minimum of 0.5 seconds, so the duration
				// argument does not set it.
				FireBolt(initialLocation, targetLocation, boltEffect, startVerticalOffset: 0f, duration: 1f, height: 0f, useSpeed: true, speed: speed, minDuration: 0.5f);

				// The delays are driven by row distance. distanceDiff is the number of rows from
				// the previous tile, or from the source for the first tile.
				int distance = destroyEffectData.FirstSourceTile.Coordinates.y;
				for (int i = 0; i < destroyEffectData.AffectedTiles.Count; i++)
				{
					int distanceDiff = Math.Abs(distance - destroyEffectData.AffectedTiles[i].Coordinates.y);
					distance = destroyEffectData.AffectedTiles[i].Coordinates.y;

					Tile affectedTile = destroyEffectData.AffectedTiles[i];
					// Measured from this iteration's start. For example, with speed 1, a source at
					// row 0 and a tile at row 3, the hit spawns after 2 + 0.1 = 2.1 seconds.
					Routine.WaitForSeconds(((1f / speed) * (distanceDiff - 1)) + timeBeforeDestroyEffect, delegate
					{
						SpawnEffectAtTile(affectedTile, hitEffect);
					});

					Vector3 affectedTileLocation = ServiceLocator.Service<IGrid>.Instance.CoordinatesToWorldPosition(destroyEffectData.AffectedTiles[i].Coordinates);

					// Integer division splits mana evenly per tile: 7 mana over 3 tiles gives 2
					// bolts each, and the remainder of 1 gets no bolt.
					int amountToManaGain = managainedData.GenericAmount / destroyEffectData.AffectedTiles.Count;
					for (int j = 0; j < amountToManaGain; j++)
					{
						float manaEffectTime = timeBeforeManaEffect + (manaEffectStagger * j) ;
						Vector3 offset = Vector3.up * heightOffset + UnityEngine.Random.onUnitSphere * manaBoltOffsetRandom;

						// Each mana bolt for a tile starts manaEffectStagger later than the
						// previous one, for example 0.1, 0.186 and 0.272 seconds after the hit
						// offset.
						Routine.WaitForSeconds((1f / speed) * (distanceDiff - 1) + manaEffectTime, delegate
						{
							FireManaBolt(affectedTileLocation + Vector3.up * heightOffset, gameResult.Player.GetPlayerType(), manaBoltDuration);
						});
					}

					// The next tile waits for this tile's stagger plus its row travel, for example
					// 2 * 0.086 + 3 / 1 = 3.172 seconds.
					yield return new WaitForSeconds((amountToManaGain * manaEffectStagger) + ((1f / speed) * distanceDiff));
				}
			}

			onFinished();
		}
	}
}
