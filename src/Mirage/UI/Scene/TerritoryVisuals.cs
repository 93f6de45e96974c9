/*
 * Drives one player's territory bar, which shows how far that player's furthest tile object has
 * advanced and animates to match. Results that place an object in a row raise the value at once.
 * Destruction, conversion away and pushes schedule a full board rescan one second later, which any
 * newer increase or rescan cancels. Turn changes fade the bar between full and faint alpha. Game
 * initialization must run before the handlers, since it sets the player and registers them.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Timers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene
{
	public class TerritoryVisuals : MonoBehaviour
	{
		[SerializeField]
		private PlayerType playerType;

		private Player player;

		[SerializeField]
		private BarSizeController barSizeController;

		[SerializeField]
		private Transform barTop;

		[SerializeField]
		private Transform barFill;

		[SerializeField]
		private SpriteColorGroup colorGroup;

		private float zOffset;

		private bool active;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<TimerService> timerService;

		private int territoryValue;

		private float barValue;

		private Routine delayedTerritoryUpdate;

		private void Start()
		{
			// The remote player's z later becomes Height minus this, which is the starting z plus
			// (Height − 7), so a 9-row board shifts it by 2.
			zOffset = 7f - base.transform.position.z;
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
		}

		protected void OnGameInitialized()
		{
			Deactivate();
			territoryValue = 0;
			SetBarValue(0f);
			player = gameService.Reference.GetPlayer(playerType);
			if (playerType == PlayerType.RemotePlayer)
			{
				Vector3 position = base.transform.position;
				position.z = gameService.Reference.GameBoard.Height - zOffset;
				base.transform.position = position;
			}
			// The bar length equals the upper clamp in GetTerritoryValue, so the largest value
			// fills it.
			barSizeController.SetSize(gameService.Reference.GameBoard.Height - 4);
			GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
			gameResultQueue.AddResultListener<GameResumed>(OnGameResumed);
			gameResultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsPlayersTileObject);
			gameResultQueue.AddResultListener<TileObjectPushed>(OnTileObjectEnterTile, IsPlayersTileObject);
			gameResultQueue.AddResultListener<BuildingSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);
			gameResultQueue.AddResultListener<HeroSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);
			gameResultQueue.AddResultListener<UnitSpawned>(OnTileObjectEnterTile, IsPlayersTileObject);
			// TileObjectConverted goes to one handler or the other depending on whether its
			// object's controller is this player.
			gameResultQueue.AddResultListener<TileObjectConverted>(OnTileObjectDestroyed, IsPlayersTileObject);
			gameResultQueue.AddResultListener<TileObjectConverted>(OnTileObjectEnterTile, IsNotPlayersTileObject);
			gameResultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsPlayersTileObject);
			gameResultQueue.AddResultListener<GenericAbilityEffectResult>(OnToadAbility, ToadAbilityValidator);
			gameResultQueue.AddResultListener<TurnStarted>(OnTurnStarted);
			gameService.Reference.OnLocalPlayerEndTurnEvent += OnLocalPlayerEndTurn;
		}

		protected void OnGameTerminated()
		{
			gameService.Reference.OnLocalPlayerEndTurnEvent -= OnLocalPlayerEndTurn;
			player = null;
		}

		private void OnGameResumed(GameResumed gameResult)
		{
			ResetTerritory();
		}

		private bool ToadAbilityValidator(GenericAbilityEffectResult gameResult)
		{
			// Accepts only this ability effect with at least two affected tiles whose first tile
			// holds this player's object; OnToadAbility then reads the second tile's row.
			if (gameResult.AbilityEffectType != AbilityEffectResultTask.ToadHeroAbiltiyEffectListener59.name)
			{
				return false;
			}
			if (gameResult.AffectedTiles.Length < 2)
			{
				return false;
			}
			if (gameResult.AffectedTiles[0].TileObject.Controller != player)
			{
				return false;
			}
			return true;
		}

		private void OnToadAbility(GenericAbilityEffectResult gameResult)
		{
			IncreaseTerritory(gameResult.AffectedTiles[1].Coordinates.y);
		}

		private bool IsPlayersTileObject(ITileObjectResult gameResult)
		{
			return gameResult.TileObject.Controller == player;
		}

		private bool IsNotPlayersTileObject(ITileObjectResult gameResult)
		{
			return gameResult.TileObject.Controller != player;
		}

		private void OnTileObjectAdvanced(TileObjectAdvanced gameResult)
		{
			// A push-context advance schedules a delayed rescan even on this player's own turn
			// because checkPlayerActive is false; other advances raise the value from the new row.
			if (gameResult.Context == "push")
			{
				OnTileObjectDestroyed(gameResult, false);
			}
			else
			{
				OnTileObjectEnterTile(gameResult);
			}
		}

		private void OnTileObjectEnterTile(ITileResult gameResult)
		{
			IncreaseTerritory(gameResult.Tile.Coordinates.y);
		}

		private void OnTileObjectDestroyed(ITileObjectResult gameResult, bool checkPlayerActive = true)
		{
			// A one-second delayed rescan is scheduled only when the check is skipped or it is not
			// this player's turn.
			if (!checkPlayerActive || gameService.Reference.ActivePlayer != player)
			{
				delayedTerritoryUpdate = Routine.WaitForSeconds(1f, ResetTerritory);
			}
		}

		/// <summary>
		/// One-argument listener delegates bind to this overload, because optional parameters play
		/// no part in method group conversion.
		/// </summary>
		private void OnTileObjectDestroyed(ITileObjectResult gameResult)
		{
			if (gameService.Reference.ActivePlayer != player)
			{
				delayedTerritoryUpdate = Routine.WaitForSeconds(1f, ResetTerritory);
			}
		}

		private void OnTurnStarted(TurnStarted gameResult)
		{
			if (gameResult.Player == player)
			{
				Activate();
				return;
			}
			Deactivate();
			// Only the local player's bar is rescanned when the opponent's turn begins.
			if (player.GetPlayerType() == PlayerType.LocalPlayer)
			{
				ResetTerritory();
			}
		}

		private void OnLocalPlayerEndTurn()
		{
			ResetTerritory();
		}

		private void Activate()
		{
			active = true;
			// Fades start from the current alpha: activation reaches 1 in 0.1s, and deactivation
			// waits 0.1s, then dims to 0.2 over 0.4s.
			DOTween.To(colorGroup.SetAlpha, colorGroup.MultipliedColor.a, 1f, 0.1f);
		}

		private void Deactivate()
		{
			active = false;
			DOTween.To(colorGroup.SetAlpha, colorGroup.MultipliedColor.a, 0.2f, 0.4f).SetDelay(0.1f);
		}

		private void SetBarValue(float value)
		{
			// barValue keeps the current height, so the next tween in AnimateBarTo starts from it.
			barValue = value;
			Vector3 localPosition = barTop.localPosition;
			localPosition.y = value;
			barTop.localPosition = localPosition;
			Vector3 localScale = barFill.localScale;
			localScale.y = value;
			barFill.localScale = localScale;
		}

		private void AnimateBarTo(float to, Ease ease)
		{
			if (!active)
			{
				Activate();
			}
			// After the one-second tween the bar dims again unless it is this player's turn.
			DOTween.To(SetBarValue, barValue, to, 1f).SetEase(ease).OnComplete(delegate
				{
					if (gameService.Reference.ActivePlayer != player)
					{
						Deactivate();
					}
				});
		}

		private void IncreaseTerritory(int yCoordinate)
		{
			// Cancels any pending delayed rescan; the value only grows here, so a value of 2
			// followed by a row worth 1 leaves 2.
			if (delayedTerritoryUpdate != null)
			{
				delayedTerritoryUpdate.Stop();
			}
			int territoryValue = GetTerritoryValue(yCoordinate);
			if (territoryValue <= this.territoryValue)
			{
				return;
			}
			this.territoryValue = territoryValue;
			AnimateBarTo(this.territoryValue, Ease.OutBack);
		}

		private void ResetTerritory()
		{
			if (delayedTerritoryUpdate != null)
			{
				delayedTerritoryUpdate.Stop();
			}
			// Recomputes from scratch as the highest value over this player's objects, so losses
			// lower the bar; it animates only when the result differs.
			int previousValue = territoryValue;
			territoryValue = 0;
			for (int i = 0; i < gameService.Reference.GameBoard.Count; i++)
			{
				Tile tile = gameService.Reference.GameBoard[i];
				if (tile.TileObject != null && tile.TileObject.Controller == player)
				{
					territoryValue = Mathf.Max(GetTerritoryValue(tile.Coordinates.y), territoryValue);
				}
			}
			if (previousValue != territoryValue)
			{
				AnimateBarTo(territoryValue, Ease.OutBounce);
			}
		}

		private int GetTerritoryValue(int yCoordinate)
		{
			// Rows count from the player's own edge. On a 7-row board, the bottom player at y=2
			// gets 1, and at y=6 gets 5, clamped to 3. The top player at y=1 gets 7−1−1−1=4,
			// clamped to 3.
			int rowsAdvanced = yCoordinate;
			if (player != gameService.Reference.BottomPlayer)
			{
				rowsAdvanced = gameService.Reference.GameBoard.Height - yCoordinate - 1;
			}
			return Mathf.Clamp(rowsAdvanced - 1, 0, gameService.Reference.GameBoard.Height - 4);
		}
	}
}
