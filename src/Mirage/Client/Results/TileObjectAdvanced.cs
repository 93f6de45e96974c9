/*
 * Result for a board object advancing onto a tile, carrying both, resolved from ids at
 * construction, plus a context string.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectAdvancedResult")]
    public class TileObjectAdvanced : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult
    {
        Board.TileObject tileObject;
        Board.Tile tile;
        string context;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Hero Hero => tileObject as Hero;
        public Building Building => tileObject as Building;
        public Tile Tile => tile;
        public string Context => context;

        public TileObjectAdvanced(string tileObjectId, string targetId, string context)
        {
            this.tileObject = ClientModel<Board.TileObject>.FromId(tileObjectId);
            // The target id is looked up as a Tile, not a TileObject, which is what lets this
            // class serve as an ITileResult.
            this.tile = ClientModel<Board.Tile>.FromId(targetId);
            // Context is kept as given with no check, so it may be null or empty.
            this.context = context;
        }
    }
}
