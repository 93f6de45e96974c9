/*
 * Turns a serialized hero-spawned result into client objects. The tile is looked up by its id,
 * while the hero is built fresh from the given id, template, level and owner. TileObject and Hero
 * return that same hero instance.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("HeroSpawnedResult")]
    public class HeroSpawned : GameResult, ITileObjectResult, IHeroResult, ITileResult
    {
        private Hero hero;
        private Tile tile;

        public Hero Hero
        {
            get { return hero; }
        }

        public TileObject TileObject
        {
            get { return hero; }
        }

        public Tile Tile
        {
            get { return tile; }
        }

        /// <summary>
        /// A strength of -1 is used when none is given. The hero starts with StatusEffect.None, and
        /// null is passed as its fifth constructor argument.
        /// </summary>
        public HeroSpawned(string heroId, string templateId, int level, string playerId, string tileId, int strength = -1)
        {
            tile = ClientModel<Tile>.FromId(tileId);
            hero = new Hero(heroId, templateId, level, ClientModel<Player>.FromId(playerId), null, strength, StatusEffect.None);
        }
    }
}
