/*
 * Result for damage dealt to a board object, holding the object looked up by id and the amount.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectDamagedResult")]
    public class TileObjectDamaged : GameResult, IUnitResult, IBuildingResult, ITileObjectResult
    {
        TileObject tileObject;
        int amount;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Building Building => tileObject as Building;
        public int Amount => amount;

        public TileObjectDamaged(string tileObjectId, int amount)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            // The amount is stored exactly as passed, with no range check, so zero or negative
            // values come through unchanged.
            this.amount = amount;
        }
    }
}
