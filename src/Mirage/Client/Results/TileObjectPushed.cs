/*
 * A game result recording that a tile object was pushed onto a tile. Both ids are resolved to
 * client models in the constructor. The object is offered as a unit, hero or building through as
 * casts, and each view is null when the type does not match.
 */
namespace Pelsara.Mirage.Client.Results
{
    using Pelsara.Mirage.Client.Board;

    [GameResultTypeForSerializedType("TileObjectPushedResult")]
    public class TileObjectPushed : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult
    {
        private TileObject tileObject;
        private Tile tile;

        public TileObject TileObject
        {
            get
            {
                return this.tileObject;
            }
        }
        public Unit Unit
        {
            get
            {
                return this.tileObject as Unit;
            }
        }

        public Hero Hero
        {
            get
            {
                return this.tileObject as Hero;
            }
        }

        public Building Building
        {
            get
            {
                return this.tileObject as Building;
            }
        }

        public Tile Tile
        {
            get
            {
                return this.tile;
            }
        }

        public TileObjectPushed(string tileObjectId, string targetId)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            // targetId names the tile the object was pushed to, which is exposed as Tile.
            this.tile = ClientModel<Tile>.FromId(targetId);
        }
    }
}
