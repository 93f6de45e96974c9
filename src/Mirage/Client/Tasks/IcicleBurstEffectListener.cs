/*
 * Spawns an icicle burst at the result's affected tile and signals onFinished after
 * effectToFinishTime. The routine then keeps running for finishToDestroyTime and spawns a destroy
 * effect at the same spot.
 */
using System.Collections;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class IcicleBurstEffectListener : GenericEffectListener
    {
        [SerializeField] private float effectToFinishTime = 1f;
        [SerializeField] private float finishToDestroyTime = 0.1f;
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var gameController = visualsManager.Reference;
            // The position is copied into a Vector3 once, so the later destroy effect uses this
            // spot even if the tile visual moves.
            var targetPosition = gameController.GetTileVisuals(gameResult.AffectedTile).transform.position;
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.IcicleBurst, 0f, 0f, 3f);

            yield return new WaitForSeconds(effectToFinishTime);

            // onFinished fires before the destroy effect, so whatever waits on this listener can
            // continue while the coroutine finishes its last step.
            onFinished.Invoke();

            yield return new WaitForSeconds(finishToDestroyTime);
            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDestroyEffect, 0.1f, 0f, 1f);
        }
    }
}
