/*
 * Draws healing chains out from the result's AffectedTile. Affected tiles are sorted by distance
 * from that start point, and each one is linked to whichever is nearest: the start point or any
 * tile already linked. Chains are staggered, and each later chain gets a shorter duration. After a
 * further wait a heal effect and a per-tile heal popup appear on every affected tile, and then
 * onFinished runs. A result with no affected tiles finishes immediately.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class KindredsGraceEffectListener : GenericEffectListener
    {
        [SerializeField] private float mainEffectToChainsTime = 1f;
        [SerializeField] private float chainsDuration = 1.5f;
        [SerializeField] private float delayBetweenChains = 0.1f;
        [SerializeField] private float chainsToAffectedTime = 0.3f;
        [SerializeField] private float affectedToPopupTime = 0.3f;
        [SerializeField] private float popupToFinishTime = 0.2f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowLink(gameResult, onFinished));
        }

        private IEnumerator ShowLink(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            var gameController = visualsManager.Reference;
            // The chain origin is the result's single AffectedTile, not SourceTile.
            Vector3 startPosition = gameController.GetTileVisuals(gameResult.AffectedTile).transform.position;

            var affectedTiles = new List<Tile>();
            // The dictionary is keyed by Tile, so a tile listed twice in AffectedTiles makes Add
            // throw.
            var tilePositions = new Dictionary<Tile, Vector3>();

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Tile tile = gameResult.AffectedTiles[i];
                affectedTiles.Add(tile);

                Vector3 tilePosition = gameController.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                tilePositions.Add(tile, tilePosition);
            }

            // OrderBy is a stable sort, so tiles at equal distance keep their original order.
            affectedTiles = affectedTiles.OrderBy((tile) => Vector3.Distance(startPosition, tilePositions[tile])).ToList();

            // With the defaults this is 1 + 0.3 + 0.3 + 0.2 + 0.1 = 1.9 s. Four tiles add 0.3 s
            // for a total of 2.2 s, counting every tile after the first even if it gets no chain.
            float totalLifetime = mainEffectToChainsTime + chainsToAffectedTime + affectedToPopupTime + popupToFinishTime + 0.1f; //0.1f for a small buffer;
            if (affectedTiles.Count > 1)
            {
                totalLifetime += delayBetweenChains * (affectedTiles.Count - 1);
            }

            SpawnEffectAtPosition(startPosition, VisualEffectsPoolDataItem.KindredsGraceSource, 0f, 0f, totalLifetime);

            yield return new WaitForSeconds(mainEffectToChainsTime);

            int chainsStarted = 0;
            for (int i = 0; i < affectedTiles.Count; i++)
            {
                Tile affectedTile = affectedTiles[i];
                Vector3 targetPosition = tilePositions[affectedTile];

                // A tile sitting exactly at the start point gets no chain and adds no delay.
                if (targetPosition != startPosition)
                {
                    Vector3 sourcePosition = startPosition;
                    float distanceToCurrentSource = Vector3.Distance(startPosition, targetPosition);
                    // Only tiles earlier in the sorted order can be sources. With start at the
                    // origin, A at x = 1 and B at x = 2, B is 2 from start but 1 from A, so B's
                    // chain comes from A.
                    for (int j = 0; j < i; j++)
                    {
                        Vector3 possibleSource = tilePositions[affectedTiles[j]];
                        float distanceToPossibleSource = Vector3.Distance(targetPosition, possibleSource);
                        if (distanceToPossibleSource < distanceToCurrentSource)
                        {
                            distanceToCurrentSource = distanceToPossibleSource;
                            sourcePosition = possibleSource;
                        }
                    }

                    // Each later chain is shortened by the delay it started after, so the chains
                    // end together. With 1.5 and 0.1, the third chain starts 0.2 s late and lasts
                    // 1.3 s.
                    SpawnChains(sourcePosition, targetPosition, VisualEffectsPoolDataItem.KindredsGraceChain, 0.2f, 0.2f, 0f, chainsDuration - (chainsStarted * delayBetweenChains));
                    chainsStarted++;

                    // No delay is added after the last sorted tile.
                    if (i < affectedTiles.Count - 1)
                    {
                        yield return new WaitForSeconds(delayBetweenChains);
                    }
                }
            }

            yield return new WaitForSeconds(chainsToAffectedTime);

            // Positions are rebuilt in the original AffectedTiles order so that
            // AffectedTileData[i] matches the tile at index i.
            var targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                targetPositions[i] = gameController.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.HealEffectAffected, 0.1f, 0f, 1f);
            }

            yield return new WaitForSeconds(affectedToPopupTime);

            for (var i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                ShowIconPopup(EffectIconPoolDataItem.Heal, targetPositions[i], gameResult.AffectedTileData[i]);
            }

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished.Invoke();
        }
    }
}
