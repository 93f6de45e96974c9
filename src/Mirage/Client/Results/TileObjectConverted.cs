/*
 * Result for a board object changing controller, holding the object and the new controlling
 * Player, each looked up by id when constructed.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectConvertedResult")]
    public class TileObjectConverted : GameResult, ITileObjectResult, IHeroResult, IUnitResult, IBuildingResult, ITileResult
    {
        TileObject tileObject;
        Player newController;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Hero Hero => tileObject as Hero;
        public Building Building => tileObject as Building;
        /// <summary>
        /// Unlike the other views, Tile is not stored: it reads the object's LastTile on every
        /// access, so it reflects whatever that value is at the time of the read.
        /// </summary>
        public Tile Tile => tileObject.LastTile;
        public Player NewController => newController;

        public TileObjectConverted(string tileObjectId, string newControllerId)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.newController = ClientModel<Player>.FromId(newControllerId);
        }
    }
}
