/*
 * Reports that a tile object was unfrozen, looked up by id. The result serves both tile-object and
 * unit listeners. Unit and Hero cast the same object and yield null when its type does not match.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("TileObjectDefrozeResult")]
    public class TileObjectDefroze : GameResult, ITileObjectResult, IUnitResult
    {
        private TileObject tileObject;

        public TileObject TileObject
        {
            get { return tileObject; }
        }

        public Unit Unit
        {
            get { return tileObject as Unit; }
        }

        public Hero Hero
        {
            get { return tileObject as Hero; }
        }

        public TileObjectDefroze(string tileObjectId)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }
}
