/*
 * Heals several tiles through chains. A chain runs from the start position to every affected tile,
 * the source included. Heal impacts spawn after startToImpactTime, popups after impactToPopupTime,
 * and onFinished is called after popupToFinishTime. A result with no tiles or no source tile
 * finishes at once.
 */
using System;
using System.Collections;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
	using Framework.Core.ServiceLocator;

	public class GenericHealLinkListener : GenericEffectListener {
		[SerializeField] 
		private float chainsDuration = 1.5f;
		
		[SerializeField]
		private float startToImpactTime = .5f;
		[SerializeField]
		private float impactToPopupTime = .3f;
		[SerializeField]
		private float popupToFinishTime = .2f;

		public override bool ShowTrigger {
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult,
											   Action onFinished) {
			// Checking SourceTile here avoids an error in GetStartPosition, which reads the source
			// tile's visuals for every trigger except OnPlay.
			if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null) {
				onFinished();
				return;
			}

			Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
		}

		IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
			var startPosition = GetStartPosition(gameResult);
			// Targets are the raw tile visual positions. Unlike GetTargetPositions, a tile with a
			// base is not redirected to the player anchor.
			var targetPositions = new Vector3[gameResult.AffectedTiles.Length];

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				SpawnChains(startPosition, targetPositions[i], VisualEffectsPoolDataItem.KindredsGraceChain, .2f, .2f,
					0f, chainsDuration);
			}

			// This is a fixed wait and is independent of chainsDuration, so impacts can appear
			// while the chains are still visible.
			yield return new WaitForSeconds(startToImpactTime);

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected);
			}

			yield return new WaitForSeconds(impactToPopupTime);

			for (var i = 0; i < gameResult.AffectedTiles.Length; i++) {
				// Popups use each tile's own value, so tiles with zero produce no icon.
				ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], gameResult.AffectedTileData[i]);
			}

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}
