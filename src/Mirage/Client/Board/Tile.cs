/*
 * Represents one board cell at fixed coordinates that holds at most one tile object, kept in step
 * with the game result queue. Spawn results for units, heroes and buildings that name this tile
 * set the occupant. Destroy and advance results about the current occupant clear it, and an
 * advance also places the object on the result's target tile. The typed accessors cast the
 * occupant and return null when the tile is empty or holds another kind.
 */
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Board
{
    public class Tile : ClientModel<Tile>
    {
        private IntVector2 coordinates;
        private TileObject tileObject;
        protected ServiceLocator.ServiceReference<IGameService> gameService;

        public IntVector2 Coordinates { get { return coordinates; } }
        public TileObject TileObject { get { return tileObject; } }
        public Unit Unit { get { return tileObject as Unit; } }
        public Hero Hero { get { return tileObject as Hero; } }
        public Building Building { get { return tileObject as Building; } }
        public Base Base { get { return tileObject as Base; } }
        
        public Tile(string id, IntVector2 coordinates) : base(id)
        {
            this.coordinates = coordinates;
            
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;

            resultQueue.AddResultListener<UnitSpawned>(OnTileObjectSpawned, IsTileMe);
            resultQueue.AddResultListener<HeroSpawned>(OnTileObjectSpawned, IsTileMe);
            resultQueue.AddResultListener<BuildingSpawned>(OnTileObjectSpawned, IsTileMe);
            
            // These filters compare against the occupant at the moment each result is handled, so
            // once the occupant is removed this tile stops reacting to results about it.
            resultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsTileObjectMine);
            resultQueue.AddResultListener<TileObjectAdvanced>(OnTileObjectAdvanced, IsTileObjectMine);
        }

        private void OnTileObjectSpawned(ITileObjectResult gameResult)
        {
            tileObject = gameResult.TileObject;
        }
        
        private void OnTileObjectDestroyed(TileObjectDestroyed gameResult)
        {
            RemoveTileObject();
        }
        
        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult)
        {
            // Clearing before placing matters when the target is this same tile: PlaceTileObject
            // then restores the object instead of leaving the tile empty.
            RemoveTileObject();
            gameResult.Tile.PlaceTileObject(gameResult.TileObject);
        }
        
        private bool IsTileObjectMine(ITileObjectResult gameResult)
        {
            return gameResult.TileObject == tileObject;
        }
        
        private bool IsTileMe(ITileResult gameResult)
        {
            return gameResult.Tile == this;
        }

        /// <summary>
        /// Replaces any existing occupant directly, with no check that the tile is empty.
        /// </summary>
        public void PlaceTileObject(TileObject tileObject)
        {
            this.tileObject = tileObject;
        }

        public void RemoveTileObject()
        {
            tileObject = null;
        }
    }
}
