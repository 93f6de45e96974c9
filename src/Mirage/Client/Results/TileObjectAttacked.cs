/*
 * Result for one board object attacking another, with both resolved from ids at construction.
 */
using Pelsara.Mirage.Client.Board;
using UnityEngine;


namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedTypeAttribute("TileObjectAttackedResult")]
    public class TileObjectAttacked : GameResult, IUnitResult, IHeroResult, ITileObjectResult
    {
        TileObject attacker;
        TileObject defender;

        /// <summary>
        /// The ITileObjectResult, unit and hero views all refer to the attacker; the defender is
        /// reachable only through Defender, so generic handlers of these interfaces see the
        /// attacking side.
        /// </summary>
        public TileObject TileObject => attacker;
        public Unit Unit => attacker as Unit;
        public Hero Hero => attacker as Hero;
        public TileObject Defender => defender;

        public TileObjectAttacked(string attackerId, string defenderId)
        {
            this.attacker = ClientModel<TileObject>.FromId(attackerId);
            this.defender = ClientModel<TileObject>.FromId(defenderId);
        }
    }
}
