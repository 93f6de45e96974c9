/*
 * Plays a three-stage effect. First an effect appears at the source tile. Then a spawn-shape
 * marker appears on each affected tile. Finally an affected effect plays on each of those tiles,
 * and onFinished is called right after the last spawn.
 */
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara;

namespace Pelsara.Mirage.Client.Tasks
{
    public class CallForAidEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float effectToAreaTime = 0.5f;

        [SerializeField]
        private float areaToSpawnTime = 0.5f;

        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            // SourceTile is used directly as the starting point.
            Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            SpawnEffectAtPosition(startPosition, VisualEffectsPoolDataItem.CallForAidSource, 0.1f, 0);
            yield return new WaitForSeconds(effectToAreaTime);

            // Positions are cached so the second loop places its effects on the same spots as the
            // markers.
            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                targetPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnShape, 0.05f, 0);
            }

            // The affected effects follow areaToSpawnTime after the markers. With defaults, 0.5 +
            // 0.5 = 1 s passes from start to finish.
            yield return new WaitForSeconds(areaToSpawnTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.CallForAidAffected, 0.1f, 0);
            }

            // Called straight after the last spawn, without waiting for those effects.
            onFinished();
        }
    }
}
