/*
 * Fires a bolt from the ability's origin to each affected tile and reports completion when every
 * bolt has landed. The start point is the result's player's base for OnPlay triggers and the
 * source tile otherwise. Bolts launch one by one, 0.1 seconds apart, each running in its own
 * routine, and WaitForRoutines holds onFinished until all of them finish. With no affected tiles,
 * the listener finishes synchronously.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericSpellBoltListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if(gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }
            
            Routine.Start(FireBolt(gameResult, onFinished));
        }

        private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var routines = new Routine[gameResult.AffectedTiles.Length];
            var startPosition = Vector3.zero;
            // OnPlay abilities start from the base of the result's player; every other trigger
            // starts from the source tile's visuals.
            switch (gameResult.AbilityTriggerType)
            {
                case AbilityTriggerType.OnPlay:
                    startPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                    break;
                default:
                    startPosition = SharedReferences.BoardGraphics.GetTileVisuals(gameResult.SourceTile).transform.position;
                    break;
            }
            
            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var targetPosition = SharedReferences.BoardGraphics.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                if(gameResult.AffectedTiles[i].Base != null)
                {
                    // A tile holding a base aims at the base position of the player who controls
                    // that base.
                    var ownerType = gameResult.AffectedTiles[i].Base.Controller.GetPlayerType();
                    targetPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(ownerType);
                }
                
                // The bolt is spawned 0.5 units above the start point, while its routine receives
                // the unraised start position.
                var spawnPosition = startPosition + Vector3.up * 0.5f;
                var bolt = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericSpellBolt,
                    spawnPosition,
                    Quaternion.identity).GetComponent<PlayBoltEffect>();
                
                routines[i] = Routine.Start(bolt.TriggerStartEffectRoutine(startPosition, targetPosition));

                // This staggers the launches: with three tiles, the bolts start at 0, 0.1 and 0.2
                // seconds, and the loop ends at 0.3 seconds.
                yield return new WaitForSeconds(0.1f);
            }

            // Waits for the bolts that are still flying, so onFinished follows the last one to
            // land.
            yield return new WaitForRoutines(routines);
            
            onFinished();
        }
    }
}
