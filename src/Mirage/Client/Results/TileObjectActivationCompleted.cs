/*
 * Result holding the board object whose activation finished, resolved from its id on construction,
 * with unit and hero views that come back null when the object is not of that type.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectActivationCompleted")]
    public class TileObjectActivationCompleted : GameResult, ITileObjectResult, IHeroResult, IUnitResult
    {
        Board.TileObject tileObject;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Hero Hero => tileObject as Hero;

        public TileObjectActivationCompleted(string tileObjectId)
        {
            this.tileObject = ClientModel<Board.TileObject>.FromId(tileObjectId);
        }

    }
}
