/*
 * Spawns one pooled effect at a fixed position and rotation, chosen by whether the result's player
 * is local, and starts its effect routine. It then fires damage bolts in waves. Each entry in
 * effectToBoltTimes is one wave, and the PositionGetter component with the same index on the
 * spawned effect supplies that wave's bolt origin. Affected tiles are spread over the waves by
 * index. Each bolt runs in its own routine that ends with a damage effect and popup, and the main
 * routine waits a fixed tail before calling onFinished without waiting on those bolt routines.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class HuntersVengeanceEffectListener : GenericEffectListener
    {
        /// <summary>
        /// A bolt's duration is interpolated between minBoltDuration and maxBoltDuration by flight
        /// distance and then scaled randomly in FireNailBolt.
        /// </summary>
        [SerializeField] private float minBoltDuration = 0.5f;
        [SerializeField] private float maxBoltDuration = 0.5f;

        /// <summary>
        /// These are sequential waits, one per wave, and they add up over time. positionGetters[i]
        /// is read for each entry, so the spawned effect needs at least this many PositionGetter
        /// components.
        /// </summary>
        [SerializeField] private float[] effectToBoltTimes;
        [SerializeField] private float effectToPopupTime = 0.5f;
        [SerializeField] private float popupToFinishTime = 0.5f;

        [SerializeField] private VisualEffectsPoolDataItem effectType;

        [SerializeField] private float animationDuration = 3f;

        [SerializeField] private List<VisualEffectsPoolDataItem> boltVisuals;

        /// <summary>
        /// Spawn position and Euler rotation used when the result's player is the local player. The
        /// remote pair below is used in every other case.
        /// </summary>
        [SerializeField] private Vector3 localEffectPosition;
        [SerializeField] private Vector3 remoteEffectPosition;

        [SerializeField] private Vector3 localEffectRotation;
        [SerializeField] private Vector3 remoteEffectRotation;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var gameController = visualsManager.Reference;

            bool isLocal = gameResult.Player.GetPlayerType() == PlayerType.LocalPlayer;

            var poolEffect = isLocal
                ? SimplePool.SpawnType<VisualEffectsPoolDataItem>(effectType, localEffectPosition, Quaternion.Euler(localEffectRotation))
                : SimplePool.SpawnType<VisualEffectsPoolDataItem>(effectType, remoteEffectPosition, Quaternion.Euler(remoteEffectRotation));

            var playEffectLogic = poolEffect.GetComponent<PlayAbilityEffect>();
            // This effect routine is started on its own and not awaited, so the waves below run
            // alongside it.
            Routine.Start(playEffectLogic.TriggerStartEffectRoutine(0f, 3f));  
                
            var positionGetters = poolEffect.GetComponents<PositionGetter>();

            // Tile i goes to wave i while a wave with that index exists; any later tile gets a
            // random wave. With 5 tiles and 3 wave times the result is 0, 1, 2, then two values
            // from 0 to 2, because the integer Random.Range excludes its upper bound. With no wave
            // times the loop below never runs and no bolts fire.
            var damageIndices = new List<int>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                int damageIndex = i;
                if (i >= effectToBoltTimes.Length)
                {
                    damageIndex = Random.Range(0, effectToBoltTimes.Length);
                }

                damageIndices.Add(damageIndex);
            }
            
            // The waits accumulate, so times {0.2, 0.3} fire wave 0 at 0.2 s and wave 1 at 0.5 s.
            for (int i = 0; i < effectToBoltTimes.Length; i++)
            {
                yield return new WaitForSeconds(effectToBoltTimes[i]);

                var boltStartPosition = positionGetters[i].ExposedPosition.position;

                // Every tile is scanned on each wave, and only those assigned to wave i are fired.
                for (var affectedTileIndex = 0; affectedTileIndex < damageIndices.Count; affectedTileIndex++)
                {
                    var index = damageIndices[affectedTileIndex];
                    if (index != i)
                    {
                        continue;
                    }

                    var affectedTile = gameResult.AffectedTiles[affectedTileIndex];
                    
                    Vector3 endPosition = gameController.GetTileVisuals(affectedTile).transform.position;
                    // A tile with a Base aims at the player's position from
                    // GetPlayerPositionFromTile instead of the tile visual.
                    if (affectedTile.Base != null)
                    {
                        endPosition = GetPlayerPositionFromTile(affectedTile);
                    }

                    int totalDamage = gameResult.AffectedTileData[affectedTileIndex];
                    // Bolts are fired without being awaited, so several tiles in one wave fly at
                    // the same time.
                    Routine.Start(FireNailBolt(totalDamage, boltStartPosition, endPosition));
                }
            }

            // This tail starts after the last wave and uses maxBoltDuration, not each bolt's
            // randomly scaled duration.
            yield return new WaitForSeconds(maxBoltDuration + effectToPopupTime + popupToFinishTime);

            onFinished.Invoke();
        }

        private IEnumerator FireNailBolt(int totalDamage, Vector3 boltStartPosition, Vector3 endPosition)
        {
            // The scatter radius is min(0.4, 0.13 × (damage − 1)). Damage 1 lands dead centre,
            // damage 3 lands 0.26 away, and damage 5 is capped at 0.4.
            endPosition += Mathf.Min(0.4f, 0.13f * (totalDamage - 1)) * GetRandomOffset();

            var boltPrefab = boltVisuals.Random();

            var flightDistance = Vector3.Distance(boltStartPosition, endPosition);
            // InverseLerp clamps, so distances of 0.5 or less map to 0 and distances of 3 or more
            // map to 1. A distance of 1.75 maps to 0.5, midway between min and max. With both
            // defaults at 0.5 the duration is 0.5, and after the random scale it falls between
            // 0.335 and 0.75.
            var timePercent = Mathf.InverseLerp(0.5f, 3f,  flightDistance);
            var boltDuration = Mathf.Lerp(minBoltDuration, maxBoltDuration, timePercent);
            boltDuration *= Random.Range(0.67f, 1.5f);

            FireBolt(boltStartPosition, endPosition, boltPrefab,  startVerticalOffset: 0.5f, targetVerticalOffset: 0.1f, delay: 0f, duration: boltDuration);

            yield return new WaitForSeconds(boltDuration);

            // The damage effect spawns only after the bolt's own flight time, and the popup
            // follows effectToPopupTime later.
            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.GenericDamageAffected, 0.1f, 0f, 1f);
            yield return new WaitForSeconds(effectToPopupTime);

            ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, totalDamage, 0f);
        }

        /// <summary>
        /// Returns a unit direction on the XZ plane, so the scatter never moves the target
        /// vertically.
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
