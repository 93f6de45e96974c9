/*
 * Plays audio and the building animation on the source tile, then advances the result's
 * AbilityIterator. It fires staggered bolts at each affected tile whose amount is at least 1, and
 * each bolt spawns a damage effect when it finishes. After effectToPopupTime it shows damage
 * popups for every affected tile, then calls onFinished. A result with no affected tiles or no
 * source tile finishes immediately.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class PirateBuildingAbilityEffectListener : GenericEffectListener
    {
        [SerializeField] private AudioContext abilityAudio;

        [SerializeField] private float animationDelay = 0.2f;

        [SerializeField] private float boltDurationMin = 0.5f;
        [SerializeField] private float boltDurationMax = 0.5f;
        [SerializeField] private float boltDelay = 0.03f;
        [SerializeField] private float boltStagger = 0.03f;

        [SerializeField] private float startHeightOffset = 0f;
        [SerializeField] private float endHeightOffset = 0f;
        [SerializeField] private float effectToPopupTime = 0.3f;

        [SerializeField] private VisualEffectsPoolDataItem boltPrefab;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0 || gameResult.SourceTile == null)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var gameController = visualsManager.Reference;
            Vector3 startPosition = gameController.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The height offset is applied once to the start point shared by every bolt.
            startPosition.y += startHeightOffset;

            yield return new WaitForSeconds(animationDelay);

            abilityAudio.Play();

            TriggerBuildingAbilityAnimation(gameResult.SourceTile);

            yield return new WaitForSeconds(boltDelay);

            gameResult.AbilityIterator++;

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // A tile with an amount below 1 gets no bolt and no stagger wait, but it still
                // gets a popup below.
                if (gameResult.AffectedTileData[i] >= 1)
                {
                    Vector3 targetPosition = gameController.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                    targetPosition.y += endHeightOffset;

                    // A tile with a Base aims at its controller's base position, which replaces
                    // the y offset added above.
                    if (gameResult.AffectedTiles[i].Base != null)
                    {
                        targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
                    }

                    // The target position is declared inside the loop, so each finish callback
                    // captures its own tile's position. The duration is a random float between the
                    // min and max.
                    FireBolt(startPosition, targetPosition, boltPrefab, 0.5f, endHeightOffset, 0f, Random.Range(boltDurationMin, boltDurationMax)).OnFinishedEvent += () =>
                    {
                        SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f, 0f, 1f);
                    };

                    // Launches are staggered. With 0.03, three bolts leave at 0, 0.03 and 0.06 s.
                    yield return new WaitForSeconds(boltStagger);
                }
            }

            // This wait counts from the last launch, not from any bolt landing.
            yield return new WaitForSeconds(effectToPopupTime);

            // Popups cover every affected tile, including those that got no bolt because their
            // amount was below 1.
            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 popupPosition = gameController.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    popupPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
                }

                ShowIconPopup(EffectIconPoolDataItem.Damage, popupPosition, gameResult.AffectedTileData[i]);
            }

            onFinished.Invoke();
        }
    }
}
