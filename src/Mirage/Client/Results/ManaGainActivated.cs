/*
 * Records a mana-gain ability whose source may be a card or a tile object.
 */
using Pelsara.Mirage.Client.Board;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("GainManaAbilityActivatedResult")]
    public class ManaGainActivated : GameResult, IAbilityEffectResult
    {
        private ClientModel clientModel;

        private int amount;

        public TileObject TileObject
        {
            get { return clientModel as TileObject; }
        }

        public Cards.Card Card
        {
            get { return clientModel as Cards.Card; }
        }

        public Unit Unit
        {
            get { return clientModel as Unit; }
        }

        public Hero Hero
        {
            get { return clientModel as Hero; }
        }

        public Building Building
        {
            get { return clientModel as Building; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public ManaGainActivated(string sourceId, int amount)
        {
            // Uses the non-generic lookup so the source can be any client model. Each typed
            // property casts it and is null on a mismatch: a card source gives a null TileObject,
            // Unit, Hero and Building, while a tile-object source gives a null Card.
            clientModel = ClientModel.FromId(sourceId);
            this.amount = amount;
        }
    }
}
