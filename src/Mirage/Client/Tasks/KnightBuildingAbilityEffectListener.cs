/*
 * Triggers the building ability animation on the source tile and waits animationToEffectTime. It
 * then spawns a heal effect on every affected tile and, after effectToPopupTime, a heal popup on
 * each, followed by onFinished. A result with no affected tiles calls onFinished immediately.
 */
using System.Collections;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class KnightBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField] private float animationToEffectTime = 0.8f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }

            Pelsara.Framework.Routines.Routine.Start(ShowAbility(gameResult, onFinished));
        }

        private IEnumerator ShowAbility(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(animationToEffectTime);

            yield return ShowAffected(gameResult);

            onFinished.Invoke();
        }

        private IEnumerator ShowAffected(GenericAbilityEffectResult gameResult)
        {
            var gameController = visualsManager.Reference;

            // Positions are stored so the popups after the wait reuse the same spots as the heal
            // effects.
            var positions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                positions[i] = gameController.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                                
                SpawnEffectAtPosition(positions[i], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, 1f);
            }

            yield return new WaitForSeconds(effectToPopupTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Every popup shows the same AffectedTileDataAmount, not a per-tile
                // AffectedTileData value.
                ShowIconPopup(EffectIconPoolDataItem.Heal, positions[i], gameResult.AffectedTileDataAmount);
            }
        }
    }
}
