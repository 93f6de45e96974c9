/*
 * Holds the tile object this ability affected, looked up by id, together with an amount stored as
 * given. Hero casts that object and returns null when it is not a Hero.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("LadyRimeAbilityActivatedResult")]
    public class LadyRimeAbilityActivated : GameResult, IAbilityEffectResult
    {
        private TileObject tileObject;

        private int amount;

        public TileObject TileObject
        {
            get { return tileObject; }
        }

        public Hero Hero
        {
            get { return tileObject as Hero; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public LadyRimeAbilityActivated(string tileObjectId, int amount)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }
    }
}
