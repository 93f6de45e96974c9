/*
 * A feedforward step that marks an attack on a board position, can carry the targeted tile object,
 * and always reports that it may end a sequence.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
	public class AttackStep : Step
	{
		private TileObject enemyToAttack;

		public TileObject EnemyToAttack {
			get{return enemyToAttack;}
		}

		public bool IsBaseAttack {
			get{return IsEnemyBasePosition(Position);}
		}

		public override bool IsPotentiallyFinalStep {
			get{return true;}
		}

		public AttackStep(IntVector2 position, TileObject enemyToAttack = null) : base(position)
		{
			this.enemyToAttack = enemyToAttack;
		}

		public static bool IsEnemyBasePosition(IntVector2 position)
		{
			// Only rows 0 and 6 count as base positions.
			return position.y == 0 || position.y == 6;
		}
	}
}
