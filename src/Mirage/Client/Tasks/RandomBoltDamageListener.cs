/*
 * Shows damage as a shuffled volley of bolts from a start position to the affected tiles, one bolt
 * for each damagePerBolt of damage on a tile. Bolts fire timeBetweenBolts apart; each lands after
 * boltDuration, spawns a hit effect and, effectToPopupTime later, a popup with the per-bolt
 * damage. onFinished waits until the last bolt's popup has appeared and popupToFinishTime has
 * passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RandomBoltDamageListener : GenericEffectListener
    {
        [SerializeField] private float boltDuration = 1f;
        [SerializeField] private float timeBetweenBolts = 0.2f;
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            int damagePerBolt = gameResult.GenericAmount;
            Vector3 startPosition = GetStartPosition(gameResult);
            List<Vector3> positions = new List<Vector3>();

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // Tiles with a base aim at the player's position instead of the tile.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = GetPlayerPositionFromTile(gameResult.AffectedTiles[i]);
                }

                // Integer division: 7 damage at 3 per bolt gives 2 bolts, and the remaining point
                // gets no bolt.
                int numberOfBoltsPerTarget = gameResult.AffectedTileData[i] / damagePerBolt;

                for (int j = 0; j < numberOfBoltsPerTarget; j++)
                {
                    positions.Add(targetPosition);
                }
            }

            // Shuffling mixes the targets so that bolts alternate between tiles instead of
            // arriving in tile order.
            positions.Shuffle();

            for (int i = 0; i < positions.Count; i++)
            {
                Vector3 endPosition = positions[i];

                if (i > 0)
                {
                    // Two bolts in a row at the same target are spread by moving the end point 0.1
                    // to 0.3 units in a random horizontal direction; the check compares against
                    // the previous unshifted position.
                    if (positions[i - 1] == endPosition)
                    {
                        Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                        endPosition += UnityEngine.Random.Range(0.1f, 0.3f) * randomDirection.normalized;
                    }
                }

                Routine.Start(FireBoltRoutine(startPosition, endPosition, damagePerBolt));

                // After the last bolt the wait covers its flight and popup delay, so its popup has
                // appeared before the final pause.
                if (i == positions.Count - 1)
                    yield return new WaitForSeconds(boltDuration + effectToPopupTime);
                else
                    yield return new WaitForSeconds(timeBetweenBolts);
            }

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }

        private IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition, int damagePerBolt)
        {
            FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.GenericDamageBolt, 0.5f, 0.1f, 0f, boltDuration);
            yield return new WaitForSeconds(boltDuration);
            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.GenericDamageAffected);
            yield return new WaitForSeconds(effectToPopupTime);
            ShowIconPopup(EffectIconPoolDataItem.Damage, endPosition, damagePerBolt);
        }
    }
}
