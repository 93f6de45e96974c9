/*
 * Keeps a board object's state in step with the game result queue and gives typed lookups over the
 * shared model registry. The constructor loads the card template when a template id is given and
 * sets the starting tile. It then registers handlers for strength, push, advance, conversion,
 * freeze, thaw and poison results, each filtered to results naming this object. Subclasses then
 * set controller, strength and status, and may add listeners of their own.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Board
{
	public abstract class TileObject<T> : TileObject where T : ClientModel
	{
		protected ServiceReference<IGameService> gameService;

		public TileObject(string id, string templateId, Tile tile)
			: base(id)
		{
			// A null or empty template id leaves template unset.
			if (!string.IsNullOrEmpty(templateId))
			{
				ICardConfigManager cardConfigManager = Service<ICardConfigManager>.Instance;
				template = cardConfigManager.GetCardTemplate(templateId, 1);
			}

			lastTile = tile;

			GameResultQueue resultQueue = gameService.Reference.GameResultQueue;

			resultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectPushed>(OnTileObjectPushed, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectConverted>(OnTileObjectConverted, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectFroze>(OnTileObjectFroze, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsTileObjectMe);
			resultQueue.AddResultListener<TileObjectPoisoned>(OnTileObjectPoisoned, IsTileObjectMe);
		}

		/// <summary>
		/// Filters every registered model down to those of type T.
		/// </summary>
		public new static List<T> GetAll()
		{
			return ClientModel.GetAll().OfType<T>().ToList();
		}

		public new static T FromId(string id)
		{
			ClientModel clientModel = ClientModel.FromId(id);
			return clientModel as T;
		}

		/// <summary>
		/// Returns true whenever a model exists for the id, even if it isn't a T; result is then
		/// null.
		/// </summary>
		public new static bool TryGetFromId(string id, out T result)
		{
			ClientModel clientModelResult;
			bool foundModel = ClientModel.TryGetFromId(id, out clientModelResult);
			result = clientModelResult as T;
			return foundModel;
		}

		/// <summary>
		/// Negative strengths clamp to zero, so a result of -3 stores 0 and IsAlive becomes false.
		/// </summary>
		private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
		{
			strength = Mathf.Max(0, gameResult.Strength);
		}

		private void OnTileObjectPushed(TileObjectPushed gameResult)
		{
			lastTile = gameResult.Tile;
		}

		private void OnTileObjectAdvanced(TileObjectAdvanced gameResult)
		{
			lastTile = gameResult.Tile;
		}

		private void OnTileObjectConverted(TileObjectConverted gameResult)
		{
			controller = gameResult.NewController;
		}

		private void OnTileObjectFroze(TileObjectFroze gameResult)
		{
			statusEffect |= StatusEffect.Frozen;
		}

		private void OnTileObjectDefroze(TileObjectDefroze gameResult)
		{
			// Clears only the Frozen bit and leaves any other flags, such as Poisoned, set.
			statusEffect &= ~StatusEffect.Frozen;
		}

		private void OnTileObjectPoisoned(TileObjectPoisoned gameResult)
		{
			statusEffect |= StatusEffect.Poisoned;
		}

		/// <summary>
		/// Compares references, so a result matches only when it carries this exact instance.
		/// </summary>
		protected bool IsTileObjectMe(ITileObjectResult gameResult)
		{
			return gameResult.TileObject == this;
		}
	}
}
