/*
 * Builds an outline around the true cells of a selection grid. It visits every cell corner,
 * including the outer boundary, which gives (width+1)×(height+1) points. At each point it spawns a
 * pooled corner, edge or cross piece, chosen from which of the four surrounding cells are
 * selected. Spawned pieces stay in a list until Destroy returns them to the pool and empties it.
 * Pieces are turned 180° when the local player is not the bottom player.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Scene
{
	public class GridOutline
	{
		private ServiceReference<IGameService> gameService;
		private ServiceReference<IGrid> grid;
		private List<PoolMember> playOptionVisuals;

		public GridOutline(bool[,] selection)
		{
			playOptionVisuals = new List<PoolMember>();
			int width = selection.GetLength(0);
			int height = selection.GetLength(1);
			float rotationOffset = (gameService.Reference.LocalPlayer == gameService.Reference.BottomPlayer) ? 0f : 180f;
			for (int i = 0; i < width + 1; i++)
			{
				for (int j = 0; j < height + 1; j++)
				{
					// Neighbour order runs around the corner: 0 = cell (i, j−1), 1 = (i, j), 2 =
					// (i−1, j), 3 = (i−1, j−1). Cells outside the grid count as empty.
					bool[] neighbours = new bool[4];
					int previousX = i - 1;
					int currentX = i;
					int previousY = j - 1;
					int currentY = j;
					neighbours[0] = (currentX < width && previousY >= 0 && selection[currentX, previousY]);
					neighbours[1] = (currentX < width && currentY < height && selection[currentX, currentY]);
					neighbours[2] = (previousX >= 0 && currentY < height && selection[previousX, currentY]);
					neighbours[3] = (previousX >= 0 && previousY >= 0 && selection[previousX, previousY]);
					int filledCount = 0;
					for (int k = 0; k < neighbours.Length; k++)
					{
						filledCount += (neighbours[k] ? 1 : 0);
					}
					Vector3 cornerPosition;
					if (filledCount != 0)
					{
						// The corner sits halfway between the world positions of cells (i, j) and
						// (i−1, j−1), and each piece is lifted 0.01 above it when spawned.
						cornerPosition = Vector3.Lerp(grid.Reference.CoordinatesToWorldPosition(new IntVector2(i, j)), grid.Reference.CoordinatesToWorldPosition(new IntVector2(i - 1, j - 1)), 0.5f);
						if (filledCount == 1)
						{
							int filledIndex = 0;
							for (int l = 0; l < neighbours.Length; l++)
							{
								if (neighbours[l])
								{
									filledIndex = l;
								}
							}
							playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.OuterCorner, cornerPosition + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * filledIndex + rotationOffset), 0f));
						}
						else if (filledCount == 3)
						{
							int emptyIndex = 0;
							for (int m = 0; m < neighbours.Length; m++)
							{
								if (!neighbours[m])
								{
									emptyIndex = m;
								}
							}
							playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.InnerCorner, cornerPosition + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * emptyIndex + rotationOffset - 90f), 0f));
						}
						else if (filledCount == 2)
						{
							int edgeIndex = -1;
							for (int n = 0; n < neighbours.Length; n++)
							{
								// Repeat wraps index 3 to 0, so cells 3 and 0 count as adjacent;
								// for example, with cells 0 and 1 filled the edge index is 0.
								int nextIndex = (int)Mathf.Repeat(n + 1, neighbours.Length);
								if (neighbours[n] && neighbours[nextIndex])
								{
									edgeIndex = n;
								}
							}
							if (edgeIndex != -1)
							{
								playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.Straight, cornerPosition + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * edgeIndex + rotationOffset), 0f));
							}
							else
							{
								// Two filled cells that are not adjacent form a diagonal: [0]+[2]
								// gives index 0 and [1]+[3] gives index 1.
								edgeIndex = ((!neighbours[0]) ? 1 : 0);
								playOptionVisuals.Add(SimplePool.SpawnType(GridVisualsPoolType.CrossSection, cornerPosition + Vector3.up * 0.01f, Quaternion.Euler(90f, 0f, 90 * edgeIndex + rotationOffset + 90f), 0f));
							}
						}
					}
				}
			}
		}

		public void Destroy()
		{
			for (int i = 0; i < playOptionVisuals.Count; i++)
			{
				playOptionVisuals[i].Despawn();
			}
			playOptionVisuals.Clear();
		}
	}
}
