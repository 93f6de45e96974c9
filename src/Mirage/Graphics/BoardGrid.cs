using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The board's grid: tile (x, y) stands x tiles right of and y tiles ahead of this object.
    /// The local player's side is always the near one, so for the top player the board is turned
    /// half round; UI positions are in tiles on the same plan.
    /// </summary>
    public class BoardGrid : MonoBehaviour, IGrid
    {
        [SerializeField]
        private Vector2 tileSize = Vector2.one;

        private ServiceReference<IGameService> gameService;

        /// <summary>
        /// 1, or -1 while the local player is the top player. With no game service the board is
        /// not turned.
        /// </summary>
        private float Side
        {
            get
            {
                var game = gameService.Reference;
                return game != null && game.LocalPlayer != game.BottomPlayer ? -1f : 1f;
            }
        }

        private void Awake()
        {
            Service<IGrid>.Register(this, true);
        }

        public Vector3 CoordinatesToWorldPosition(IntVector2 coordinates)
        {
            return transform.position + new Vector3(coordinates.x * tileSize.x, 0f, coordinates.y * tileSize.y) * Side;
        }

        public Vector3 CoordinatesToUIPosition(IntVector2 coordinates)
        {
            return new Vector3(coordinates.x * tileSize.x, coordinates.y * tileSize.y, 0f) * Side;
        }

        /// <summary>
        /// Gives the tile whose centre is nearest; the height is ignored.
        /// </summary>
        public IntVector2 WorldPositionToCoordinates(Vector3 worldPosition)
        {
            var offset = (worldPosition - transform.position) * Side;
            return new IntVector2(Mathf.RoundToInt(offset.x / tileSize.x), Mathf.RoundToInt(offset.z / tileSize.y));
        }
    }
}
