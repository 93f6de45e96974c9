/*
 * Records a heal ability: the tile object that acted and the tile objects it targeted, all looked
 * up by id when the result is built.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("HealAbilityActivatedResult")]
    public class HealAbilityActivated : GameResult, IAbilityEffectResult
    {
        private TileObject sourceTileObject;
        private TileObject[] targetTileObjects;

        public TileObject SourceTileObject
        {
            get { return sourceTileObject; }
        }

        /// <summary>
        /// Unit, Hero and Building cast the source only, never the targets. Each returns null when
        /// the source is not of that type.
        /// </summary>
        public Unit Unit
        {
            get { return sourceTileObject as Unit; }
        }

        public Hero Hero
        {
            get { return sourceTileObject as Hero; }
        }

        public Building Building
        {
            get { return sourceTileObject as Building; }
        }

        public TileObject[] TargetTileObjects
        {
            get { return targetTileObjects; }
        }

        public HealAbilityActivated(string sourceTileObjectId, string[] targetTileObjectIds)
        {
            sourceTileObject = ClientModel<TileObject>.FromId(sourceTileObjectId);
            // Targets are looked up one by one in the given order, so TargetTileObjects[i] matches
            // targetTileObjectIds[i]. A repeated id gives one entry for each time it appears, and
            // an empty id list gives an empty array.
            targetTileObjects = new TileObject[targetTileObjectIds.Length];
            for (int i = 0; i < targetTileObjectIds.Length; i++)
            {
                targetTileObjects[i] = ClientModel<TileObject>.FromId(targetTileObjectIds[i]);
            }
        }
    }
}
