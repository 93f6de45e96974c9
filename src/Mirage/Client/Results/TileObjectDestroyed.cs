/*
 * Result for a destroyed board object, resolved from its id at construction; its unit, hero and
 * building views use as casts, so views that do not match the object's type return null.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;


namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectDestroyedResult")]
    public class TileObjectDestroyed : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult
    {
        TileObject tileObject;

        public TileObject TileObject { get { return tileObject; } }
        public Unit Unit { get { return tileObject as Unit; } }
        public Hero Hero { get { return tileObject as Hero; } }
        public Building Building { get { return tileObject as Building; } }

        public TileObjectDestroyed(string tileObjectId)
        {
            // Looking up by id here, rather than on each property read, keeps the result tied to
            // the object found when it was built.
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }
}
