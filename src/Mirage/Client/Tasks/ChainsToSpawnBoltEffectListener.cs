/*
 * Plays a two-stage ability visual. First, chains run from the extra source tiles into the main
 * source tile. When every chain routine has finished, bolts fire from the main source tile to each
 * affected tile, and a shape effect follows on each target. OnResultActivated either finishes at
 * once when nothing is affected or starts the coroutine, which calls onFinished itself after a
 * short trailing wait. Target positions are computed during the bolt stage and reused for the
 * shape effects.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class ChainsToSpawnBoltEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float chainsDuration = 1f;
		[SerializeField]
		private float boltDuration = 0.5f;
		[SerializeField]
		private float effectToFinishTime = 0.1f;
		
		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			// With no affected tiles there is nothing to animate, so the caller is released
			// immediately instead of waiting on a coroutine.
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
			Routine[] routines = new Routine[gameResult.SourceTiles.Length];
			// The loop starts at 1, so SourceTiles[0] gets no chain and routines[0] keeps its
			// default value. Only the later source tiles draw chains toward startPosition.
			for (int i = 1; i < gameResult.SourceTiles.Length; i++)
			{
				Vector3 chainsSourcePosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTiles[i]).transform.position;
				routines[i] = SpawnChains(chainsSourcePosition, startPosition, VisualEffectsPoolDataItem.GenericSpawnChains, 0.2f, 0.2f, 0, chainsDuration);
			}
			yield return new WaitForRoutines(routines);
			Routine[] boltRoutines = new Routine[gameResult.AffectedTiles.Length];
			
			Vector3[] targetPositions = new Vector3 [gameResult.AffectedTiles.Length];
			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
				boltRoutines[i] = FireBolt(startPosition, targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnBolt, 0.5f, 0.1f, 0, boltDuration,2, false, false, false, 1, 0.5f);
			}

			// Shape effects wait for every bolt routine, so they appear only after the slowest
			// bolt has ended (0.5 s each with the default boltDuration).
			yield return new WaitForRoutines(boltRoutines);

			for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
			{
				SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnShape, 0.05f, 0);
			}

			yield return new WaitForSeconds(effectToFinishTime);
			
			onFinished();
		}
	}
}
