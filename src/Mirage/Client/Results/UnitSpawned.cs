/*
 * Game result that builds a new Unit on the client from the spawn payload, resolving the target
 * tile and owning player from their ids.
 */
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs;
using UnityEngine;

namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// A game result to create a unit on a certain tile with a certain template.
    /// </summary>
    [GameResultTypeForSerializedType("UnitSpawnedResult")]
    public class UnitSpawned : GameResult, ITileObjectResult, IUnitResult, ITileResult
    {
        public Unit Unit {
            get { return unit;}
        }
        public TileObject TileObject {
            get { return unit;}
        }
        public Tile Tile {
            get { return tile; }
        }

        private Unit unit;
        private Tile tile;

        public UnitSpawned(string unitId, string templateId, int level, string playerId, string tileId, int strength = -1)
        {
            tile = ClientModel<Tile>.FromId(tileId);
            Player player = ClientModel<Player>.FromId(playerId);

            // Strength is -1 when the payload omits it, and the unit starts with
            // StatusEffect.None.
            this.unit = new Unit(unitId, templateId, level, player, null, strength, StatusEffect.None);
        }
    }
}
