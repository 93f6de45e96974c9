/*
 * Plays a heal on every affected tile. Bolts fly from the ability's start position to each target,
 * impact effects spawn when all bolts land, heal popups follow after a delay, and onFinished is
 * called after a last delay. A result with no tiles, or whose heal values sum to zero, finishes at
 * once.
 */
using System;
using System.Collections;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
	public class GenericHealBoltEffectListener : GenericEffectListener {
		[SerializeField] private float boltMinDuration = .5f;
		[SerializeField] private float boltSpeed = 1f;
		[SerializeField] private float boltHeight = .6f;
		[SerializeField] private float effectToPopupTime = 0.3f;
		[SerializeField] private float popUpToFinishTime = 0.2f;

		public override bool ShowTrigger {
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult,
											   Action onFinished) {
			// The values are summed, so mixed signs can cancel. For example, data {2, -2} sums to
			// 0 and skips the whole sequence.
			var heal = 0;

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				heal += gameResult.AffectedTileData[i];
			}


			if (gameResult.AffectedTiles.Length == 0 || heal == 0) {
				onFinished();
				return;
			}

			Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			var startPosition = GetStartPosition(gameResult);
			var targetPositions = GetTargetPositions(gameResult);

			// Arc height scales with distance, and every bolt shares the mean speed-based
			// duration, floored at boltMinDuration.
			var boltRoutines = FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.HealEffectProjectile,
				.5f, .1f, 0f, 1f, boltHeight, true, false, true, boltSpeed, boltMinDuration);
			// Impacts wait until every bolt routine has finished.
			yield return new Pelsara.Framework.Routines.WaitForRoutines(boltRoutines);

			// Spawn effects at affecte positions
			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected);
			}

			yield return new WaitForSeconds(effectToPopupTime);

			// Show the healing popup icons
			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				var value = gameResult.AffectedTileData[i];
				// A tile whose value is zero gets no popup, because ShowIconPopup returns early
				// for it.
				ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], value);
			}

			yield return new WaitForSeconds(popUpToFinishTime);

			onFinished();
		}
	}
}
