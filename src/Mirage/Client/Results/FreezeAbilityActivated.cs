/*
 * Records a freeze ability: the target tile plus each affected tile, all looked up from their ids
 * when the result is built.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("FreezeAbilityActivatedResult")]
    public class FreezeAbilityActivated : GameResult, IAbilityEffectResult
    {
        private Tile targetTile;
        private Tile[] affectedTiles;
        
        public Tile TargetTile
        {
            get { return targetTile; }
        }

        public Tile[] AffectedTiles
        {
            get { return affectedTiles; }
        }

        public FreezeAbilityActivated(string targetTileId, string[] affectedTileIds)
        {
            targetTile = ClientModel<Tile>.FromId(targetTileId);
            // The array matches the ids in order and length, so AffectedTiles[i] belongs to
            // affectedTileIds[i]. An empty id array gives an empty array, and a null one throws at
            // Length.
            affectedTiles = new Tile[affectedTileIds.Length];
            for (int i=0;i<affectedTileIds.Length;i++)
            {
                affectedTiles[i] = ClientModel<Tile>.FromId(affectedTileIds[i]);
            }
        }
    }
}
