/*
 * Fires a single bolt from the ability's origin to the base of the player who controls the object
 * on the source tile, then reports completion. The origin is the result's player's base for OnPlay
 * triggers and the source tile otherwise. The listener checks no affected tiles, so a bolt is
 * fired for every result, and onFinished runs only after the bolt's routine ends.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericSpellBoltToHandListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            Routine.Start(FireBolt(gameResult, onFinished));
        }
        
        private IEnumerator FireBolt(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            var startPosition = Vector3.zero;
            switch (gameResult.AbilityTriggerType)
            {
                case AbilityTriggerType.OnPlay:
                    startPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                    break;
                default:
                    startPosition = SharedReferences.BoardGraphics.GetTileVisuals(gameResult.SourceTile).transform.position;
                    break;
            }
            
            // The destination depends on the source tile's object, so SourceTile must hold an
            // object with a controller.
            var destinationPlayerType = gameResult.SourceTile.TileObject.Controller.GetPlayerType();
            var targetPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(destinationPlayerType);
            
            // The bolt is spawned 0.5 units above the origin, while its routine gets the unraised
            // origin as its start.
            var spawnPosition = startPosition + Vector3.up * 0.5f;
            var bolt = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericSpellBolt,
                spawnPosition,
                Quaternion.identity).GetComponent<PlayBoltEffect>();
                
            // Yielding the started routine delays onFinished until the bolt's effect completes.
            yield return Routine.Start(bolt.TriggerStartEffectRoutine(startPosition, targetPosition));
    
            onFinished();
        }
    }
}
