/*
 * Four game results, each wrapping one board object that is looked up by id when the result is
 * constructed. Each class carries an attribute with a serialized type name. Each implements the
 * result interfaces whose typed views it can offer, so consumers can ask for a unit, building or
 * hero without casting. The classes share one shape and differ only in name, plus an extra hero
 * view on the spawn result.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("OnActivateTriggeredResult")]
    public class OnActivateTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult
    {
        Board.TileObject tileObject;

        public TileObject TileObject => tileObject;
        /// <summary>
        /// The as cast yields null rather than throwing when the looked-up object is not a Unit, so
        /// callers must check for null; the Building view below works the same way.
        /// </summary>
        public Unit Unit => tileObject as Unit;
        public Building Building => tileObject as Building;

        public OnActivateTriggeredResult(string tileObjectId)
        {
            // The id is resolved once here, so later reads return this same object rather than
            // looking it up again.
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }

    [GameResultTypeForSerializedTypeAttribute("OnCombatTriggeredResult")]
    public class OnCombatTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult
    {
        Board.TileObject tileObject;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Building Building => tileObject as Building;

        public OnCombatTriggeredResult(string tileObjectId)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }

    [GameResultTypeForSerializedTypeAttribute("OnDeathTriggeredResult")]
    public class OnDeathTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IBuildingResult
    {
        Board.TileObject tileObject;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        public Building Building => tileObject as Building;

        public OnDeathTriggeredResult(string tileObjectId)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }

    [GameResultTypeForSerializedTypeAttribute("OnSpawnTriggeredResult")]
    public class OnSpawnTriggeredResult : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult
    {
        Board.TileObject tileObject;

        public TileObject TileObject => tileObject;
        public Unit Unit => tileObject as Unit;
        /// <summary>
        /// Only the spawn result exposes a hero view, which is why it alone implements IHeroResult.
        /// </summary>
        public Hero Hero => tileObject as Hero;
        public Building Building => tileObject as Building;

        public OnSpawnTriggeredResult(string tileObjectId)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
        }
    }
}
