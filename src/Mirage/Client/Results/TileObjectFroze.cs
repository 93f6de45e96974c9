/*
 * Result for a board object becoming frozen, holding that object resolved from its id at
 * construction, with unit and hero views that return null when the object is not of that type; no
 * building view is offered.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;


namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectFrozeResult")]
    public class TileObjectFroze : GameResult, ITileObjectResult, IUnitResult, IHeroResult
    {
        TileObject tileObject;

        public TileObject TileObject { get { return tileObject; } }
        public Unit Unit { get { return tileObject as Unit; } }
        public Hero Hero { get { return tileObject as Hero; } }

        public TileObjectFroze(string tileObjectId)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }
}
