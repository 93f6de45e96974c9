using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    /// <summary>
    /// Pooled status effect on a tile: it starts after the delay and stays while the piece that
    /// stood on the tile is alive and still there, then plays its end trigger and returns to the
    /// pool.
    /// </summary>
    public class PlayStatusEffect : PlayAbilityEffect {
        public IEnumerator TriggerStartEffectRoutine(Tile tile, float delay = 0f) {
            TileObject tileObject = tile.TileObject;

            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }

            PlayStartTrigger();
            while (tileObject != null && tileObject.IsAlive && tile.TileObject == tileObject) {
                yield return null;
            }
            PlayEndTrigger();
            Routine.Start(WaitForDespawn());
        }
    }
}
