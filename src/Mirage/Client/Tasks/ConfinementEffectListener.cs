/*
 * Shows a confinement effect on each affected tile, one tile after another. For each tile it
 * spawns a pooled effect 0.1 units above the tile and hands the unit's squad pawns or the hero's
 * pawn to the effect's ConvertRotator, so they follow its rotation. It then plays the effect's
 * start routine and shows a damage popup. The rotation routines run alongside this sequence and
 * are all awaited at the end. onFinished is attached to the coroutine's end event instead of being
 * called from inside it.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class ConfinementEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float jumpHeight = 0.2f;

		[SerializeField]
		private float jumpDuration = 0.2f;

		[SerializeField]
		private float animationDuration = 3f;

		[SerializeField]
		private float timeBeforeFall = 0.2f;

		[SerializeField]
		private float timeBeforePopup = 0.01f;

		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			if (gameResult.AffectedTiles.Length == 0)
			{
				onFinished();
				return;
			}

			// onFinished runs when the routine ends, so ShowEffect never has to invoke it itself.
			Routine.Start(ShowEffect(gameResult)).OnEndedEvent += onFinished;
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult)
		{
			Routine[] routines = new Routine[gameResult.AffectedTiles.Length];

			// Tiles are handled sequentially. Each iteration yields on the start effect routine
			// and on both delays (0.21 s with the defaults) before the next tile begins.
			for (int i = 0; i < gameResult.AffectedTiles.Length; ++i)
			{
				Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				PoolMember spawnedObject = SimplePool.SpawnType(VisualEffectsPoolDataItem.Confinement, startPosition + Vector3.up * 0.1f, Quaternion.identity);

				List<Transform> transformsToRotate = new List<Transform>();

				// A unit contributes every pawn of its squad, and a hero is checked only when
				// there is no unit. A tile with neither leaves the list empty, so the rotator gets
				// nothing to reparent.
				if (gameResult.AffectedTiles[i].Unit != null)
				{
					Graphics.Squad squad = visualsManager.Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;
					for (int j = 0; j < squad.PawnList.Count; j++)
					{
						transformsToRotate.Add(squad.PawnList[j].transform);
					}
				}
				else if (gameResult.AffectedTiles[i].Hero != null)
				{
					transformsToRotate.Add(visualsManager.Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
				}

				routines[i] = Routine.Start(spawnedObject.GetComponent<ConvertRotator>().SetParentForRotationAnimation(transformsToRotate));

				PlayAbilityEffect effect = spawnedObject.GetComponent<PlayAbilityEffect>();
				yield return Routine.Start(effect.TriggerStartEffectRoutine(0.2f, animationDuration));

				yield return new WaitForSeconds(timeBeforePopup);

				// AffectedTileData is read with the same index as AffectedTiles, so the two arrays
				// must stay aligned.
				ShowIconPopup(EffectIconPoolDataItem.Damage, startPosition, gameResult.AffectedTileData[i]);

				yield return new WaitForSeconds(timeBeforeFall);
			}

			yield return new WaitForRoutines(routines);
		}
	}
}
