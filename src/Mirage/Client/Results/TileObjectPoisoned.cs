/*
 * Game result marking a tile object as poisoned, resolving the object from its id at construction.
 * Unit and Hero expose that same object cast to those types, and are null when it is not one.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// A game result marking a tile object as poisoned.
    /// </summary>
    [GameResultTypeForSerializedType("TileObjectPoisonedResult")]
    public class TileObjectPoisoned : GameResult, ITileObjectResult, IUnitResult, IHeroResult
    {
        public TileObject TileObject {
            get { return tileObject; }
        }
        public Unit Unit {
            get { return this.tileObject as Unit;}
        }
        public Hero Hero {
            get { return this.tileObject as Hero;}
        }

        private TileObject tileObject;

        public TileObjectPoisoned(string tileObjectId)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }
}
