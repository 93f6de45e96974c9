/*
 * Shows healing as a shuffled volley of bolts from a start position to the affected tiles, one
 * bolt for each healed point. Bolts fire timeBetweenBolts apart; each lands after boltDuration,
 * spawns a heal effect and, effectToPopupTime later, a heal popup of 1. onFinished waits until the
 * last bolt's popup has appeared and popupToFinishTime has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class RandomBoltHealListener : GenericEffectListener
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

                // One bolt per healed point: a heal of 3 on a tile adds three bolts, each showing
                // a popup of 1.
                int boltsToShoot = gameResult.AffectedTileData[i];

                for (int j = 0; j < boltsToShoot; j++)
                {
                    positions.Add(targetPosition);
                }
            }

            // Shuffling mixes the targets so that bolts alternate between tiles.
            positions.Shuffle();

            for (int i = 0; i < positions.Count; i++)
            {
                Vector3 endPosition = positions[i];

                if (i > 0)
                {
                    // Two bolts in a row at the same target are spread by moving the end point 0.1
                    // to 0.3 units in a random horizontal direction.
                    if (positions[i - 1] == endPosition)
                    {
                        Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
                        endPosition += UnityEngine.Random.Range(0.1f, 0.3f) * randomDirection.normalized;
                    }
                }

                Routine.Start(FireBoltRoutine(startPosition, endPosition));

                // After the last bolt the wait covers its flight and popup delay before the final
                // pause.
                if (i == positions.Count - 1)
                    yield return new WaitForSeconds(boltDuration + effectToPopupTime);
                else
                    yield return new WaitForSeconds(timeBetweenBolts);
            }

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }

        private IEnumerator FireBoltRoutine(Vector3 startPosition, Vector3 endPosition)
        {
            FireBolt(startPosition, endPosition, VisualEffectsPoolDataItem.HealEffectProjectile, 0.5f, 0.1f, 0f, boltDuration);
            yield return new WaitForSeconds(boltDuration);
            SpawnEffectAtPosition(endPosition, VisualEffectsPoolDataItem.HealEffectAffected);
            yield return new WaitForSeconds(effectToPopupTime);
            ShowIconPopup(EffectIconPoolDataItem.Heal, endPosition, 1);
        }
    }
}
