/*
 * Spawns the marked-as-prey effect on the affected tile. If the tile object's Strength exceeds the
 * amount, it shows a damage popup after the effect duration; otherwise it fires a named trigger on
 * the effect's Animator and waits. Either branch then advances the result's AbilityIterator and
 * calls onFinished.
 */
using System.Collections;
using Pelsara.Mirage.Client.Results;
using UnityEngine;
using Pelsara.Mirage.Pooling;

namespace Pelsara.Mirage.Client.Tasks
{
    public class MarkedAsPreyEffectListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        /// <summary>
        /// Name of the Animator trigger set on the spawned effect when the amount is at least the
        /// tile object's Strength.
        /// </summary>
        [SerializeField] private string effectDeathtriggerName;
        [SerializeField] private float effectDuration = 2;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished) {
            var gameController = visualsManager.Reference;
            
            var sourcePosition = gameController.GetTileVisuals(gameResult.AffectedTile).transform.position;
            // The out parameter captures the spawned instance so the death branch can reach its
            // Animator.
            SpawnEffectAtPosition(out var effectPoolOut, sourcePosition, VisualEffectsPoolDataItem.MarkedAsPreyAffected, 0.1f, 0f, 1f);

            // The comparison is strict. Strength 5 against amount 3 shows a popup, while Strength
            // 3 against amount 3 takes the death-trigger branch.
            if (gameResult.AffectedTile.TileObject.Strength > gameResult.AffectedTileDataAmount)
            {
                yield return new WaitForSeconds(effectDuration);
                ShowIconPopup(EffectIconPoolDataItem.Damage, sourcePosition, gameResult.AffectedTileDataAmount);
            }
            else
            {
                effectPoolOut.GetComponent<Animator>().SetTrigger(effectDeathtriggerName);
                yield return new WaitForSeconds(effectDuration);
            }
            
            // AbilityIterator lives on the shared result object and is advanced here before
            // onFinished, on both branches.
            gameResult.AbilityIterator++;
            
            onFinished.Invoke();
        }
    }
}
