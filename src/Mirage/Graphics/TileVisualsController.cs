/*
 * Places tile visuals for the board's tiles when a game starts and releases them all when it ends.
 * Start subscribes to the game service's initialized and terminated events, and OnDestroy
 * unsubscribes them. On initialization, each board tile without a Base unit gets a visual from the
 * visuals manager, which is placed at its grid world position under the field anchor.
 */
using UnityEngine;

using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// Controller for visualizing all cell block tiles for the current game.
    /// </summary>
    public class TileVisualsController : MonoBehaviour
    {
        /// <summary>
        /// Parent transform for every tile visual that ShowTile places.
        /// </summary>
        [SerializeField]
        private Transform fieldAnchor;

        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<IGrid> grid;

        private void Start()
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            for (int i = 0; i < gameService.Reference.GameBoard.Count; i++)
            {
                Tile tile = gameService.Reference.GameBoard[i];
                ShowTile(tile);
            }
        }

        private void OnGameTerminated()
        {
            visualsManager.Reference.ReleaseAllTileVisuals();
        }

        private void ShowTile(Tile tile)
        {
            // Bases have their own visuals.
            if (tile.Unit != null && tile.Unit.UnitTypes.Contains(UnitType.Base))
            {
                // Tiles holding a Base unit are skipped before any visual is requested from the
                // manager.
                return;
            }

            Vector3 position = grid.Reference.CoordinatesToWorldPosition(tile.Coordinates);
            TileVisuals visuals = visualsManager.Reference.GetTileVisuals(tile);
            visuals.transform.SetParent(fieldAnchor);
            visuals.transform.position = position;
            // Display runs before activation, so the visual's data is applied before it becomes
            // visible.
            visuals.Display();
            visuals.gameObject.SetActive(true);
        }
    }
}
