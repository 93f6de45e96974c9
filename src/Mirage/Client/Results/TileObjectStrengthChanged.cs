/*
 * A game result carrying a tile object's strength, tagged with the serialized name it answers to.
 * The constructor resolves the object from its id once. The Unit, Hero and Building views all cast
 * that same object and return null when its type does not match.
 */
namespace Pelsara.Mirage.Client.Results
{
    using Pelsara.Mirage.Client;
    using Pelsara.Mirage.Client.Board;

    [GameResultTypeForSerializedType("StrengthChangedResult")]
    public class TileObjectStrengthChanged : GameResult, ITileObjectResult, IUnitResult, IHeroResult, IBuildingResult
    {
        private TileObject tileObject;
        private int strength;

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
        public Building Building
        {
            get
            {
                return this.tileObject as Building;
            }
        }

        public int Strength
        {
            get
            {
                // This is returned exactly as passed to the constructor. No arithmetic against the
                // object's current strength happens here.
                return this.strength;
            }
        }

        public TileObjectStrengthChanged(string tileObjectId, int strength)
        {
            this.tileObject = ClientModel<TileObject>.FromId(tileObjectId);
            this.strength = strength;
        }
    }
}
