using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene.Feedforward
{
	/// <summary>
	/// Shows an icon on each tile of the potential steps while a card is dragged over the board.
	/// </summary>
	public class FeedforwardVisualizer
	{
		private ServiceReference<IGrid> grid;
		private List<PoolMember> icons = new List<PoolMember>();

		public FeedforwardVisualizer(PotentialSteps potentialSteps)
		{
			for(var i = 0; i < potentialSteps.Sequences.Count; i++)
			{
				// Steps after one that may end the move are only potential ones.
				var potentially = false;
				foreach(var step in potentialSteps.Sequences[i])
				{
					var type = GetIconType(step, potentialSteps.Card.CardType == CardType.Building);
					// The potential variant of each icon is its value plus one.
					var position = grid.Reference.CoordinatesToWorldPosition(step.Position) + Vector3.up * .011f;
					icons.Add(SimplePool.SpawnType(potentially ? type + 1 : type, position));
					potentially |= step.IsPotentiallyFinalStep;
				}
			}
		}

		private static FeedforwardVisualsPoolType GetIconType(Step step, bool building)
		{
			var attackStep = step as AttackStep;
			if(attackStep != null)
			{
				return attackStep.IsBaseAttack ? FeedforwardVisualsPoolType.IconAttackBase : FeedforwardVisualsPoolType.IconAttack;
			}
			return building ? FeedforwardVisualsPoolType.IconPlaceBuilding : FeedforwardVisualsPoolType.IconMove;
		}

		public void SetOpacity(float opacity)
		{
			for(var i = 0; i < icons.Count; i++)
			{
				foreach(var iconRenderer in icons[i].GetComponentsInChildren<Renderer>())
				{
					var color = iconRenderer.material.color;
					iconRenderer.material.color = new Color(color.r, color.g, color.b, opacity);
				}
			}
		}

		/// <summary>
		/// Returns every icon to its pool.
		/// </summary>
		public void Destroy()
		{
			for(var i = 0; i < icons.Count; i++)
			{
				icons[i].Despawn();
			}
			icons.Clear();
		}
	}
}
