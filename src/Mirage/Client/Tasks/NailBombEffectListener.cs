/*
 * Spawns effectType at the world origin and, after effectToBoltTime, fires one bolt per affected
 * tile, all from the single configured boltStartPosition. Each bolt runs in its own routine that
 * scatters its landing point by damage, flies for a distance-based random duration, then spawns a
 * damage effect and popup. The main routine waits a fixed tail after launching the bolts and then
 * calls onFinished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class NailBombEffectListener : GenericEffectListener
    {
        [SerializeField] private float effectToBoltTime = 0.5f;
        /// <summary>
        /// Distance-based bounds for a bolt's flight time before the random scale in FireNailBolt.
        /// </summary>
        [SerializeField] private float minBoltDuration = 0.5f;
        [SerializeField] private float maxBoltDuration = 0.5f;
        [SerializeField] private float effectToPopupTime = 0.5f;
        [SerializeField] private float popupToFinishTime = 0.5f;

        [SerializeField] private VisualEffectsPoolDataItem effectType;

        [SerializeField] private List<VisualEffectsPoolDataItem> boltVisuals;

        /// <summary>
        /// The same origin is used for every bolt.
        /// </summary>
        [SerializeField] private Vector3 boltStartPosition;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Pelsara.Framework.Routines.Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            SpawnEffectAtPosition(Vector3.zero, effectType, 0.1f, 0f, 1f);

            yield return new WaitForSeconds(effectToBoltTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var affectedTile = gameResult.AffectedTiles[i];

                var gameController = visualsManager.Reference;

                Vector3 endPosition = gameController.GetTileVisuals(affectedTile).transform.position;
                // A tile with a Base aims at the player's position from GetPlayerPositionFromTile
                // instead of the tile visual.
                if (affectedTile.Base != null)
                {
                    endPosition = GetPlayerPositionFromTile(affectedTile);
                }

                int totalDamage = gameResult.AffectedTileData[i];
                // Bolts are not awaited, so every bolt launches in the same frame.
                Pelsara.Framework.Routines.Routine.Start(FireNailBolt(totalDamage, endPosition));
            }

            // The tail is measured from launch. With the defaults it is 0.5 + 0.5 + 0.5 = 1.5 s,
            // and it does not use each bolt's randomly scaled duration.
            yield return new WaitForSeconds(maxBoltDuration + effectToPopupTime + popupToFinishTime);

            onFinished.Invoke();
        }

        private IEnumerator FireNailBolt(int totalDamage, Vector3 endPosition)
        {
            // The scatter radius is min(0.4, 0.13 × (damage − 1)). Damage 1 lands dead centre and
            // damage 4 lands 0.39 away.
            endPosition += Mathf.Min(0.4f, 0.13f * (totalDamage - 1)) * GetRandomOffset();

            var boltPrefab = boltVisuals.Random();

            var flightDistance = Vector3.Distance(boltStartPosition, endPosition);
            // The value clamps to the range: a distance of 0.3 gives 0 and uses minBoltDuration,
            // while a distance of 5 gives 1 and uses maxBoltDuration.
            var timePercent = Mathf.InverseLerp(0.5f, 3f, flightDistance);
            var boltDuration = Mathf.Lerp(minBoltDuration, maxBoltDuration, timePercent);
            // The random scale stretches or shrinks the flight time, so a 0.5 s bolt lasts between
            // 0.335 and 0.75 s.
            boltDuration *= Random.Range(0.67f, 1.5f);

            FireBolt(boltStartPosition, endPosition, boltPrefab, startVerticalOffset: 0.5f, targetVerticalOffset: 0.1f, delay: 0f, duration: boltDuration);

            yield return new WaitForSeconds(boltDuration);

            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f, 0f, 1f);
            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, totalDamage);
        }

        /// <summary>
        /// Returns a unit direction on the XZ plane, so the scatter stays level with the target.
        /// </summary>
        private Vector3 GetRandomOffset()
        {
            var direction = new Vector3(
                Random.Range(-1f, 1f),
                0f,
                Random.Range(-1f, 1f));

            return direction.normalized;
        }
    }
}
