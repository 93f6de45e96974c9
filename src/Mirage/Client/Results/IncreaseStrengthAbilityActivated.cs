/*
 * Records a strength-increase ability, mapped from the serialized type
 * BoostAbilityActivatedResult. It holds the affected tile object, looked up by id, and the amount
 * exactly as sent.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("BoostAbilityActivatedResult")]
    public class IncreaseStrengthAbilityActivated : GameResult, IAbilityEffectResult
    {
        private TileObject tileObject;
        
        private int amount;

        public TileObject TileObject
        {
            get { return tileObject; }
        }

        /// <summary>
        /// Unit, Hero and Building cast the one stored object, and each is null when the object is
        /// not of that type.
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

        public int Amount
        {
            get { return amount; }
        }

        public IncreaseStrengthAbilityActivated(string tileObjectId, int amount)
        {
            tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }
    }
}
