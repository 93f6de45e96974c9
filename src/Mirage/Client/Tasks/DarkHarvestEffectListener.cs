/*
 * Plays a harvest effect on every board tile whose object belongs to the acting player's type and
 * holds a unit or hero, then shows damage popups for the affected tiles. After an initial delay
 * and a random clip from the audio group, the effects are staggered per matched tile. The popup
 * wait grows with the number of matched tiles. An empty result is not short-circuited here, and
 * onFinished is called at the end.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class DarkHarvestEffectListener : GenericEffectListener
	{
		[SerializeField]
		private float effectStartTime = 1f;
		[SerializeField]
		private float effectLifeTime = 1f;
		[SerializeField]
		private float effectStagger = 0.1f;
		[SerializeField]
		private float damagePopupDelay = 1f;
		[SerializeField]
		private float finishDelay = 1f;

		[SerializeField]
		private AudioGroup audio;
		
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
			yield return new WaitForSeconds(effectStartTime);
			
			audio.PlayRandom();

			int tilesCounter = 0;
			GameBoard gameBoard = gameService.Reference.GameBoard;

			for (int i = 0; i < gameBoard.Count; i++)
			{
				Tile tile = gameService.Reference.GameBoard[i];
				if (tile.TileObject == null)
					continue;

				// Tiles are matched by comparing player types, not player instances.
				if (gameResult.Player.GetPlayerType() != tile.TileObject.Controller.GetPlayerType())
					continue;

				if (tile.Unit == null && tile.Hero == null)
					continue;

				// Compares an integer half with a float half, which is true only for even board
				// indices. For i = 3 it compares 1 with 1.5, so the odd variant is used.
				if (i / 2 == i / 2f)
				{
					// The delay uses tilesCounter rather than i, so only matched tiles advance the
					// stagger. The third match starts after 0.2 s with the default 0.1 s stagger.
					SpawnEffectAtTile(tile, VisualEffectsPoolDataItem.DarkHarvestEven, 0.1f, effectStagger * tilesCounter, effectLifeTime);
				}
				else
				{
					SpawnEffectAtTile(tile, VisualEffectsPoolDataItem.DarkHarvestOdd, 0.1f, effectStagger * tilesCounter, effectLifeTime);
				}

				tilesCounter ++;
			}

			// With five matched tiles and the defaults this waits 1 + 0.1 × 5 = 1.5 s, so the
			// popups follow the last staggered effect.
			yield return new WaitForSeconds(damagePopupDelay + effectStagger * tilesCounter);
			
			for (int i = 0; i < gameResult.AffectedTiles.Length; ++i)
			{
				Tile tile = gameResult.AffectedTiles[i];
				int damage = gameResult.AffectedTileData[i];

				Vector3 popupPosition = visualsManager.Reference.GetTileVisuals(tile).transform.position;

				// Tiles holding a base show the popup at the player position derived from the tile
				// instead of the tile centre.
				if (tile.Base != null)
				{
					popupPosition = GetPlayerPositionFromTile(tile);
				}

				ShowIconPopup(EffectIconPoolDataItem.Damage, popupPosition, damage);
			}

			yield return new WaitForSeconds(finishDelay);

			onFinished();
		}
	}
}
