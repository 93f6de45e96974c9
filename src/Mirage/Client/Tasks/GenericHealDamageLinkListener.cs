/*
 * Plays a drain between the source and the affected tiles. Chains run from every affected tile
 * except the source toward the start position. After a delay the source tile gets a heal impact
 * and the other tiles get damage impacts, then matching popups appear, and onFinished is called at
 * the end. A result with no affected tiles finishes at once.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
	public class GenericHealDamageLinkListener : GenericEffectListener {
		[SerializeField] private float chainsDuration = 1f;
		/// <summary>
		/// This delay has no initializer, so it is zero unless set on the component. With zero,
		/// impacts follow the chains almost immediately.
		/// </summary>
		[SerializeField] private float chainsToAffectedTime;
		[SerializeField] private float affectedToPopupTime = .3f;
		[SerializeField] private float popupToFinishTime = 0.1f;

		[SerializeField] private float healEffectDelay = 0f;
		[SerializeField] private float damageEffectDelay = 0f;

		public override bool ShowTrigger {
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult,
											   Action onFinished) {
			if (gameResult.AffectedTiles.Length == 0) {
				onFinished();
				return;
			}

			Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			var startPosition = GetStartPosition(gameResult);
			var targetPositions = GetTargetPositions(gameResult);
			// The entries for the source tile stay null, because no chain is spawned to itself.
			var chainRoutines = new Routine[gameResult.AffectedTiles.Length];

			// Spawn chains between positions
			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				if (gameResult.AffectedTiles[i] != gameResult.SourceTile) {
					// The chain is drawn from the affected tile to the start position, the reverse
					// of GetTargetPositions' order.
					chainRoutines[i] = SpawnChains(targetPositions[i], startPosition,
						VisualEffectsPoolDataItem.GenericDrainChains, .2f, .2f,0f, chainsDuration);
				}
			}

			yield return new WaitForSeconds(chainsToAffectedTime);

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				if (gameResult.AffectedTiles[i] == gameResult.SourceTile) {
					SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected,
						.1f, healEffectDelay);
				} else {
					SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericDamageAffected,
						.1f, damageEffectDelay);
				}
			}

			yield return new WaitForSeconds(affectedToPopupTime);

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				// Every tile shows a Damage popup, which negates positive values, except the
				// source tile, which shows a Heal popup.
				var heal = EffectIconPoolDataItem.Damage;

				if (gameResult.AffectedTiles[i] == gameResult.SourceTile) {
					heal = EffectIconPoolDataItem.Heal;
				}

				ShowIconPopup(heal, targetPositions[i], gameResult.AffectedTileData[i]);
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}
