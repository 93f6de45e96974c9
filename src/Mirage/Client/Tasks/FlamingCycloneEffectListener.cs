/*
 * Animates a cyclone that pushes the occupants of tiles and damages them. The cyclone spawns in
 * line with the player's base, facing AffectedTile. Push destinations are simulated on the client
 * by sliding each pushed tile in the player's direction through empty tiles. Each pushed object
 * gets a push animation scaled by its distance, and each damaged one gets a hit effect and a popup
 * timed to the end of its push. The coroutine then waits for the longest push plus two fixed
 * delays and calls onFinished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class FlamingCycloneEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float effectToPushTime = 1f;
		[SerializeField]
		private float pushDuration = 1f;
		[SerializeField]
		private float pushToDamageTime = 1f;
		[SerializeField]
		private float damageToPopupTime = 1f;
		[SerializeField]
		private float popupToFinishTime = 1f;

		public override bool ShowTrigger
		{
			get { return true; }
		}

		public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			Routine.Start(ShowEffect(gameResult, onFinished));
		}

		private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
		{
			// Push and damage data are separate entries of the same result; damage targets are
			// later matched to pushed tiles by tile identity.
			IAbilityEffectData pushEffectData = gameResult[AbilityEffectType.Push];
			IAbilityEffectData damageEffectData = gameResult[AbilityEffectType.Damage];
			
			Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
			PlayerType playerType = gameResult.Player.GetPlayerType();
			Vector3 basePosition = abilityEffectsService.Reference.GetPlayerBasePosition(playerType);
			// Example: a target at (2, 0, 5) with base z = -3 gives (2, 0, -3). The offset (0, 0,
			// 8) normalizes to (0, 0, 1), so the cyclone spawns at (2, 0, -2), one unit toward the
			// target.
			Vector3 positionInLine = new Vector3(startPosition.x, 0, basePosition.z);

			Vector3 offset = startPosition - positionInLine;
			positionInLine = positionInLine + offset.normalized;

			PoolMember spawnedObject = SimplePool.SpawnType(VisualEffectsPoolDataItem.FlamingCyclone, positionInLine, Quaternion.identity);
			spawnedObject.transform.LookAt(startPosition);
			PlayAbilityEffect effect = spawnedObject.GetComponent<PlayAbilityEffect>();
			// The effect lifetime sums the four fixed delays but not pushDuration, so it does not
			// lengthen with push distance.
			Routine.Start(effect.TriggerStartEffectRoutine(0, effectToPushTime + pushToDamageTime + damageToPopupTime + popupToFinishTime));
			
			yield return new WaitForSeconds(effectToPushTime);
			
			Dictionary<Tile, Tile> pushedTiles = new Dictionary<Tile, Tile>();
			// Only tiles with no object can be entered. This list is updated as pushes are
			// simulated, so later pushes see where earlier ones ended.
			List<Tile> availableTiles = ClientModel<Tile>.GetAll().Where(t => t.TileObject == null).ToList();
			// Tiles are simulated in AffectedTiles order, so an earlier pushed tile can block a
			// later one's path.
			for (int i = 0; i < pushEffectData.AffectedTiles.Count; i++)
			{
				Tile affected = pushEffectData.AffectedTiles[i];
				IntVector2 direction = gameResult.Player.Direction;

				Tile currentAffected = affected;
				Tile next = affected;

				// Steps one tile at a time while the next coordinate is free, freeing the vacated
				// tile and occupying the entered one. If the very first step is blocked, the tile
				// maps to itself.
				do
				{
					IntVector2 currentPos = currentAffected.Coordinates + direction;
					next = availableTiles.FirstOrDefault(t => t.Coordinates == currentPos);
					if (next != null)
					{
						availableTiles.Add(currentAffected);
						availableTiles.Remove(next);
						currentAffected = next;
					}
				} while (next != null);

				pushedTiles[affected] = currentAffected;
			}
			
			int maxDistance = 0;
			
			Dictionary<Vector3, EffectIcon> iconsPerTargets = new Dictionary<Vector3, EffectIcon>();

			List<Routine> routines = new List<Routine>();
			foreach (Tile tile in pushedTiles.Keys)
			{
				Tile starting = tile;
				Tile ending = pushedTiles[tile];

				// Distance is measured on the y coordinate only. A push from y 1 to y 4 gives 3,
				// so both animation durations become 3 × pushDuration.
				int distance = Mathf.Abs(ending.Coordinates.y - starting.Coordinates.y);
			
				maxDistance = maxDistance < distance ? distance : maxDistance;

				// The pushed object is taken from the starting tile, which is also the key used to
				// look up damage.
				TileObject tileObject = starting.TileObject;
				
				routines.Add(PushEffect(starting, ending, VisualEffectsPoolDataItem.PushGraphics, pushDuration * distance, pushDuration * distance));
			
				int damageDataIndex = damageEffectData.AffectedTiles.IndexOf(tile);
				if (damageDataIndex > -1)
				{
					Vector3 damagePosition = default(Vector3);
					// An object that is neither a Unit nor a Hero leaves damagePosition at the
					// zero vector.
					if (tileObject is Unit)
					{
						damagePosition = visualsManager.Reference.GetUnitVisuals(tileObject as Unit).WorldPosition;
					}

					if (tileObject is Hero)
					{
						damagePosition = visualsManager.Reference.GetHeroVisuals(tileObject as Hero).WorldPosition;
					}

					// The hit lands pushToDamageTime plus all but the last push step after this
					// point. With the defaults and a distance of 3 that is 1 + 1 × 2 = 3 s.
					float startDamageDelay = pushToDamageTime + pushDuration * (distance - 1);

					SpawnEffectAtPosition(damagePosition, VisualEffectsPoolDataItem.PushDamageHit, 0.1f, startDamageDelay);

					// If a popup already exists at the same position, the older icon's text is
					// hidden when the new popup is due, so damage popups at one spot replace each
					// other instead of stacking.
					EffectIcon oldEffect;
					iconsPerTargets.TryGetValue(damagePosition, out oldEffect);

					EffectIcon newEffect = ShowIconPopup(EffectIconPoolDataItem.Damage, damagePosition, damageEffectData.GetAmount(damageDataIndex), startDamageDelay);

					if (oldEffect != null)
						Routine.WaitForSeconds(startDamageDelay, oldEffect.HideTextMesh);

					iconsPerTargets[damagePosition] = newEffect;
				}
			}

			// Matches the damage delay of the farthest push. With the defaults and maxDistance 2
			// this is 2 s, and the next two waits add 2 s more.
			yield return new WaitForSeconds(pushToDamageTime + pushDuration * (maxDistance-1));

			yield return new WaitForSeconds(damageToPopupTime);

			yield return new WaitForSeconds(popupToFinishTime);

			onFinished();
		}
	}
}
