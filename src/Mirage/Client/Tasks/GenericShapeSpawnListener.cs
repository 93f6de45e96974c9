/*
 * Shows a spawn-shape effect on each affected tile after the source building's ability animation
 * starts, then reports completion after a fixed delay. An empty tile list finishes at once. The
 * routine triggers the animation, waits animationToEffectTime, spawns every tile effect in the
 * same frame, and waits effectToFinishTime before calling onFinished; with the defaults, that is
 * 1.1 seconds in all.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericShapeSpawnListener : GenericEffectListener
    {
        [SerializeField] private float animationToEffectTime = 0.1f;
        [SerializeField] private float effectToFinishTime = 1f;

        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if(gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }
            
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            
            yield return new WaitForSeconds(animationToEffectTime);

            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Every affected tile gets its effect without waiting between them, so they all
                // appear together.
                SpawnEffectAtTile(
                    gameResult.AffectedTiles[i],
                    VisualEffectsPoolDataItem.GenericSpawnShape,
                    0.05f, 0,1);
            }
            
            // Completion is based only on this delay, not on when the spawned effects end.
            yield return new WaitForSeconds(effectToFinishTime);
            
            onFinished();
        }
    }
}
