/*
 * Plays push effects for an ability result that moves objects between tiles, then reports
 * completion. OnResultActivated reads the Push and Move sub-results and finishes at once only when
 * both have no affected tiles. Otherwise a routine pairs SourceTiles with AffectedTiles by index,
 * plays a push effect for each distinct object on an affected tile, and waits a fixed time if any
 * effect was started before calling onFinished.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class PushPullAbilityEffectListener : GenericEffectListener
    {
        [SerializeField] private float pushEffectDuration = 1f;
        [SerializeField] private float pushToEffectTime;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var pushGraphicData = gameResult[Client.Results.AbilityEffectType.Push];
            var moveData = gameResult[Client.Results.AbilityEffectType.Move];
            
            if (pushGraphicData.AffectedTiles.IsEmpty() && moveData.AffectedTiles.IsEmpty())
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var usedTileObjects = new List<Board.TileObject>();
            // For OnPlay triggers every pair is visited; for any other trigger the pair at index 0
            // is skipped.
            var index = gameResult.AbilityTriggerType == Configs.AbilityTriggers.AbilityTriggerType.OnPlay ? 0 : 1;
            var dependentEffects = new List<Routine>();
            // The loop is bounded by SourceTiles but also indexes AffectedTiles, so AffectedTiles
            // must be at least as long.
            for (int i = index; i < gameResult.SourceTiles.Length; i++)
            {
                // Empty tiles are skipped, and an object that appears in several pairs is pushed
                // only for its first pair.
                if (gameResult.AffectedTiles[i].TileObject != null && !usedTileObjects.Contains(gameResult.AffectedTiles[i].TileObject))
                {
                    dependentEffects.Add(PushEffect(gameResult.SourceTiles[i], gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.PushGraphics, pushEffectDuration, pushEffectDuration));
                    usedTileObjects.Add(gameResult.AffectedTiles[i].TileObject);
                }
            }
            
            // When nothing was pushed there is no wait; otherwise, with the defaults, the wait is
            // 1 + 0 = 1 second.
            if(dependentEffects.Count > 0)
            {
                yield return new WaitForSeconds(pushEffectDuration + pushToEffectTime);
            }
            
            onFinished();
        }
        
        private Routine SpawnOutofBoundsEffect(Vector3 position, Vector3 lookAtPosition)
        {
            var effect = SimplePool.SpawnType(VisualEffectsPoolDataItem.PushGraphics, position + Vector3.up * 0.1f, Quaternion.identity);
            effect.transform.LookAt(new Vector3 (lookAtPosition.x, effect.transform.position.y, lookAtPosition.z));
            effect.transform.position = lookAtPosition;
            return Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, pushEffectDuration));
        }
    }
}
