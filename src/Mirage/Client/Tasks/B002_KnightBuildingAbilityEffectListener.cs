/*
 * Plays the visual for a building ability that hits one tile. The building on the source tile
 * turns toward the target, and its ability animation fires shortly after. A pooled arrow bolt then
 * flies from source to target, followed by a damage effect and a damage popup at the target.
 * OnResultActivated either calls onFinished straight away or starts the ShowEffect coroutine,
 * which calls it only after the whole sequence.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class B002_KnightBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float animationDelay = 0.2f;

        [SerializeField]
        private float startHeightOffset;

        [SerializeField]
        private float endHeightOffset;

        [SerializeField]
        private float boltDuration = 0.5f;

        [SerializeField]
        private float effectToPopupTime = 0.3f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // With no affected tiles or no source tile there is nothing to aim at, so the callback
            // runs at once and the caller is not left waiting.
            if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The two heights are offset separately, so the bolt can leave and land at different
            // heights above the tiles.
            startPosition.y += startHeightOffset;
            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            targetPosition.y += endHeightOffset;

            // Nothing fires until the aiming part has turned toward the target.
            yield return RotateBuildingAimingPart(gameResult.SourceTile, targetPosition);

            // This is not yielded: the animation trigger runs animationDelay seconds later (0.2 s
            // by default), while the bolt below starts at once.
            Routine.WaitForSeconds(animationDelay,
                () => { TriggerBuildingAbilityAnimation(gameResult.SourceTile); });

            yield return FireBolt(startPosition, targetPosition, VisualEffectsPoolDataItem.B002KnightBuildingArrow,
                0.5f, 0.1f, 0f, boltDuration, 2);

            // The aiming part is reset after the bolt step and before the impact visuals.
            ResetBuildingAimingPart(gameResult.SourceTile);

            SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f, 0);
            // This is the gap between the impact effect and the damage number, 0.3 s by default.
            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Damage, targetPosition, gameResult.AffectedTileDataAmount);

            onFinished();
        }
    }
}
