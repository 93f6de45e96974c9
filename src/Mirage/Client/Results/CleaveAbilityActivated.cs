/*
 * Carries the tile a cleave ability targeted, looked up from its id when the result is built. No
 * other ability data is held.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("CleaveAbilityActivatedResult")]
    public class CleaveAbilityActivated : GameResult, IAbilityEffectResult
    {
        private Tile targetTile;

        public Tile TargetTile
        {
            get { return targetTile; }
        }

        public CleaveAbilityActivated(string targetTileId)
        {
            targetTile = ClientModel<Tile>.FromId(targetTileId);
        }
    }
}
