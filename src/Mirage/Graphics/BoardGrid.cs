using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// The board's grid: tile (x, y) stands x tiles right of and y tiles ahead of this object.
    /// The local player's side is always the near one, so for the top player the board is turned
    /// half round. UI positions are the same places on the board's plan, (x, z) of the world.
    /// </summary>
    public class BoardGrid : MonoBehaviour, IGrid
    {
        [SerializeField]
        private Vector2 tileSize = Vector2.one;

        private ServiceReference<IGameService> gameService;

        private void Awake()
        {
            Service<IGrid>.Register(this, true);
        }

        public Vector3 CoordinatesToWorldPosition(IntVector2 coordinates)
        {
            var place = Turn(coordinates);
            return transform.position + new Vector3(place.x * tileSize.x, 0f, place.y * tileSize.y);
        }

        public Vector3 CoordinatesToUIPosition(IntVector2 coordinates)
        {
            var worldPosition = CoordinatesToWorldPosition(coordinates);
            return new Vector3(worldPosition.x, worldPosition.z, 0f);
        }

        /// <summary>
        /// Gives the tile whose centre is nearest; the height is ignored.
        /// </summary>
        public IntVector2 WorldPositionToCoordinates(Vector3 worldPosition)
        {
            var offset = worldPosition - transform.position;
            return Turn(new IntVector2(Mathf.RoundToInt(offset.x / tileSize.x), Mathf.RoundToInt(offset.z / tileSize.y)));
        }

        /// <summary>
        /// Turns the coordinates half round the board while the local player is the top player;
        /// turning twice gives them back. With no game service the board is not turned.
        /// </summary>
        private IntVector2 Turn(IntVector2 coordinates)
        {
            var game = gameService.Reference;
            if (game == null || game.LocalPlayer == game.BottomPlayer)
            {
                return coordinates;
            }
            return new IntVector2(game.GameBoard.Width - 1 - coordinates.x, game.GameBoard.Height - 1 - coordinates.y);
        }
    }
}
