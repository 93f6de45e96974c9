/*
 * Base state for anything on a board tile: owner, template, strength, status flags and last known
 * tile. These live in protected fields that subclasses and result handlers write and public
 * getters expose.
 */
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Client.Board
{
	public abstract class TileObject : ClientModel<TileObject>, ITriggerable
	{
		public abstract TileObjectType Type
		{
			get;
		}
		
		protected Player controller;
		public Player Controller
		{
			get { return controller; }
		}

		protected CardTemplate template;
		public CardTemplate CardTemplate
		{
			get { return template; }
		}

		protected int strength;
		public int Strength
		{
			get { return strength; }
		}

		public bool IsAlive
		{
			get { return strength > 0; }
		}

		protected StatusEffect statusEffect;
		public StatusEffect StatusEffect
		{
			get { return statusEffect; }
		}

		protected Tile lastTile;
		public Tile LastTile
		{
			get { return lastTile; }
		}

		public TileObject(string id)
			: base(id)
		{
		}

		/// <summary>
		/// True only when every flag in the argument is set, so a query for Frozen|Poisoned needs
		/// both flags.
		/// </summary>
		public bool HasStatusEffect(StatusEffect statusEffect)
		{
			return (this.statusEffect & statusEffect) == statusEffect;
		}
	}
}
