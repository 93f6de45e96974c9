/*
 * Turns a serialized building-spawned result into client objects. The tile is looked up by its id,
 * while the building is built fresh from the given id, template, level and owner. TileObject and
 * Building return that same building instance.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.Client.Results
{
    [GameResultTypeForSerializedType("BuildingSpawnedResult")]
    public class BuildingSpawned : GameResult, ITileObjectResult, IBuildingResult, ITileResult
    {
        private Building building;
        private Tile tile;

        public Building Building
        {
            get { return building; }
        }

        public TileObject TileObject
        {
            get { return building; }
        }

        public Tile Tile
        {
            get { return tile; }
        }

        /// <summary>
        /// A strength of -1 is used when none is given. The building starts with StatusEffect.None,
        /// and null is passed as its fifth constructor argument.
        /// </summary>
        public BuildingSpawned(string buildingId, string templateId, int level, string playerId, string tileId, int strength = -1)
        {
            tile = ClientModel<Tile>.FromId(tileId);

            building = new Building(buildingId, templateId, level, ClientModel<Player>.FromId(playerId), null, strength, StatusEffect.None);
        }
    }
}
