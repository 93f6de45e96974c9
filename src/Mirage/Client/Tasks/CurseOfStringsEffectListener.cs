/*
 * Plays the curse-of-strings visual on all affected tiles at once. Each tile gets a pooled effect
 * spawned 0.1 units above it, and that effect's start routine is started with a 3 s duration. The
 * unit's squad pawns, or the hero's pawn, are handed to that effect's ConvertRotator. Only the
 * effect routines are collected and awaited, and onFinished is attached to the end of the
 * coroutine.
 */
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class CurseOfStringsEffectListener : GenericEffectListener
	{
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

			Routine.Start(ShowEffect(gameResult)).OnEndedEvent += onFinished;
		}

		private System.Collections.IEnumerator ShowEffect(GenericAbilityEffectResult gameResult) 
		{
			Routine[] routines = new Routine[gameResult.AffectedTiles.Length];

			for (int i = 0; i < gameResult.AffectedTiles.Length; ++i)
			{
				Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

				PoolMember spawnedObject = SimplePool.SpawnType(VisualEffectsPoolDataItem.CurseOfStrings, startPosition + Vector3.up * 0.1f, Quaternion.identity);

				PlayAbilityEffect effect = spawnedObject.GetComponent<PlayAbilityEffect>();

				// Nothing yields inside this loop, so every tile's effect starts in the same
				// frame, unlike the sequential confinement listener.
				routines[i] = Routine.Start(effect.TriggerStartEffectRoutine(0, 3f));

				List<Transform> transformsToRotate = new List<Transform>();

				// A unit's whole squad rotates; a hero is considered only when the tile has no
				// unit.
				if (gameResult.AffectedTiles[i].Unit != null)
				{
					Squad squad = visualsManager.Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;
					for (int j = 0; j < squad.PawnList.Count; j++)
					{
						transformsToRotate.Add(squad.PawnList[j].transform);
					}
				}
				else if (gameResult.AffectedTiles[i].Hero != null)
				{
					transformsToRotate.Add(visualsManager.Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
				}

				// This routine is not stored, so the final wait does not cover the reparenting and
				// restore done by the rotator.
				Routine.Start(spawnedObject.GetComponent<ConvertRotator>().SetParentForRotationAnimation(transformsToRotate));
			}

			yield return new WaitForRoutines(routines);
		}
	}
}
