/*
 * Vocabulary for game results. Ability effect types pair with effect data that names source and
 * affected tiles and gives amounts per index or per tile. Small interfaces each expose one board
 * entity a result concerns. Delegates handle a result instantly, handle it asynchronously with a
 * finish callback, or validate it.
 */
using Pelsara.Mirage.Client.Board;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client.Results
{
	public enum AbilityEffectType
	{
		Blizzard,
		Command,
		Convert,
		Damage,
		Destroy,
		Discard,
		Drain,
		Draw,
		Freeze,
		GainMana,
		Heal,
		Move,
		Poison,
		Pull,
		Push,
		Recycle,
		Spawn,
		SpendMana,
		U014,
		U017,
		U208,
		U309,
		Weaken,
		Strengthen
	}

	/// <summary>
	/// Unlike InstantResultHandler, this handler receives an Action named finishTask, so handling
	/// can finish after the call returns.
	/// </summary>
	public delegate void AsyncResultHandler<TResult>(TResult gameResult, Action finishTask) where TResult : GameResult;

	public interface IAbilityEffectData
	{
		AbilityEffectType EffectType
		{
			get;
		}

		Tile FirstSourceTile
		{
			get;
		}

		List<Tile> SourceTiles
		{
			get;
		}

		Tile FirstAffectedTile
		{
			get;
		}

		List<Tile> AffectedTiles
		{
			get;
		}

		int GetAmount(int index);

		int GetAmount(Tile tile);

		int GenericAmount
		{
			get;
		}

		string GenericValue
		{
			get;
		}
	}

	/// <summary>
	/// Because IAbilityResult extends IUnitResult, every ability result also exposes a Unit.
	/// </summary>
	public interface IAbilityResult : IUnitResult
	{
		string Keyword
		{
			get;
		}
	}

	public interface IBuildingResult
	{
		Building Building
		{
			get;
		}
	}

	public interface ICardResult
	{
		global::Pelsara.Mirage.Client.Cards.Card Card
		{
			get;
		}

		Player Owner
		{
			get;
		}
	}

	public interface IHeroResult
	{
		Hero Hero
		{
			get;
		}
	}

	public interface IPlayerResult
	{
		Player Player
		{
			get;
		}
	}

	public interface ITileObjectResult
	{
		TileObject TileObject
		{
			get;
		}
	}

	public interface ITileResult
	{
		Tile Tile
		{
			get;
		}
	}

	public interface IUnitResult
	{
		Unit Unit
		{
			get;
		}
	}

	public delegate void InstantResultHandler<TResult>(TResult gameResult) where TResult : GameResult;

	public delegate bool ResultValidator<TResult>(TResult gameResult) where TResult : GameResult;
}
