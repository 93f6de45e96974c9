/*
 * Records a direct-damage ability: the acting player and the affected tile object, both looked up
 * by id.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("DirectDamageAbilityActivatedResult")]
    public class DirectDamageAbilityActivated : GameResult, IAbilityEffectResult
    {
        private TileObject tileObject;
        private Player player;

        public TileObject TileObject
        {
            get { return tileObject; }
        }

        /// <summary>
        /// Unit, Hero and Building are typed views of the single stored object made with as casts,
        /// so each one is null when the object is not of that type.
        /// </summary>
        public Unit Unit
        {
            get { return tileObject as Unit; }
        }

        public Hero Hero
        {
            get { return tileObject as Hero; }
        }

        public Building Building
        {
            get { return tileObject as Building; }
        }

        public Player Player
        {
            get { return player; }
        }

        public DirectDamageAbilityActivated(string playerId, string tileObjectId)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            player = ClientModel<Player>.FromId(playerId);
        }
    }
}
