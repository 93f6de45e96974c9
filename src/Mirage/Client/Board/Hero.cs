/*
 * Client-side model of a hero standing on a board tile. It exposes card data from a hero template
 * and stats that depend on the hero's level. The base constructor registers the shared result
 * listeners, and the constructor here adds one for spawn results. Together they keep strength,
 * controller, status and last tile in step with queued results that name this hero.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.Client.Board
{
	public class Hero : TileObject<Hero>, IVisualizableAsUnitCard, IVisualizableAsBuildingCard
	{
		public override TileObjectType Type
		{
			get { return TileObjectType.Hero; }
		}

		private int level;
		private HeroCardTemplate cardTemplate;

		public string CardName
		{
			get { return cardTemplate.CardName; }
		}

		public int Level
		{
			get { return level; }
		}

		public string CardId
		{
			get { return cardTemplate.Id; }
		}

		public bool IsGenerated
		{
			get { return cardTemplate.IsGenerated; }
		}

		public string LocalizationKey
		{
			get { return cardTemplate.LocalizationKey; }
		}

		public CardVisualsDataItem Visuals
		{
			get { return cardTemplate.Visuals; }
		}

		public CardType CardType
		{
			get { return cardTemplate.CardType; }
		}

		public Rarity Rarity
		{
			get { return cardTemplate.Rarity; }
		}

		public Kingdom Kingdom
		{
			get { return cardTemplate.Kingdom; }
		}

		/// <summary>
		/// Mana cost, movement, ability and the default strength are read from the template at the
		/// level given at construction.
		/// </summary>
		public int ManaCost
		{
			get { return cardTemplate.GetManaCost(level); }
		}

		public int Movement
		{
			get { return cardTemplate.GetMovement(level); }
		}

		public System.Collections.Generic.List<UnitType> UnitTypes
		{
			get { return cardTemplate.UnitTypes; }
		}

		public Ability Ability
		{
			get { return cardTemplate.GetAbility(level); }
		}

		/// <summary>
		/// A negative strength, which is the default, takes the template's strength for the level;
		/// zero or more is kept as given. The template is fetched again and cast with as, so a
		/// template that isn't a HeroCardTemplate leaves cardTemplate null, and the strength lookup
		/// below then throws when no strength was passed.
		/// </summary>
		public Hero(string id, string templateId, int level, Player controller, Tile tile, int strength = -1, StatusEffect statusEffect = StatusEffect.None)
			: base(id, templateId, tile)
		{
			cardTemplate = Service<ICardConfigManager>.Instance.GetCardTemplate(templateId, 1) as HeroCardTemplate;
			gameService.Reference.GameResultQueue.AddResultListener<HeroSpawned>(OnHeroSpawned, IsTileObjectMe);

			this.level = level;

			this.controller = controller;
			this.strength = strength < 0 ? cardTemplate.GetStrength(level) : strength;
			this.statusEffect = statusEffect;

			lastTile = tile;
		}

		/// <summary>
		/// Moves lastTile to the spawn tile. The IsTileObjectMe filter limits this to results about
		/// this hero.
		/// </summary>
		private void OnHeroSpawned(HeroSpawned gameResult)
		{
			lastTile = gameResult.Tile;
		}
	}
}
