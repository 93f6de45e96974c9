/*
 * A game result reporting that poison acted on a tile object, carrying that object and an amount.
 * The object is looked up by id when the result is constructed, and typed views expose it as a
 * unit or a hero.
 */
namespace Pelsara.Mirage.Client.Results
{
    using Pelsara.Mirage.Client.Board;

    [GameResultTypeForSerializedType("PoisonStatusActivatedResult")]
    public class PoisonStatusActivated : GameResult, ITileObjectResult, IUnitResult, IHeroResult
    {
        private TileObject tileObject;
        private int amount;

        public TileObject TileObject
        {
            get
            {
                return this.tileObject;
            }
        }

        public Unit Unit
        {
            get
            {
                // This is null when the object is not a Unit, for example when it is a Hero. Hero
                // works the same way.
                return this.tileObject as Unit;
            }
        }

        public Hero Hero
        {
            get
            {
                return this.tileObject as Hero;
            }
        }

        public int Amount
        {
            get
            {
                return this.amount;
            }
        }

        public PoisonStatusActivated(string tileObjectId, int amount)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.amount = amount;
        }
    }
}
