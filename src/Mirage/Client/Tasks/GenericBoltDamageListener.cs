/*
 * Plays the client visuals for a generic damage ability result. Bolts fly from the source to each
 * affected tile, then damage popups appear, buildings on hit tiles shake and a hit effect spawns
 * on every tile, and finally the caller's completion callback runs. OnResultActivated either
 * finishes at once or starts the ShowEffect coroutine, which spaces these stages with the
 * serialized delays. AffectedTiles, AffectedTileData and the target position array are read with
 * the same index, so they must line up one to one.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltDamageListener : GenericEffectListener
    {
        /// <summary>
        /// Bolt tuning values that ShowEffect passes straight into the base FireBolts call.
        /// </summary>
        [SerializeField] private float boltMinDuration = 0.5f;
        [SerializeField] private float boltSpeed = 1.0f;
        [SerializeField] private float boltHeight = 0.6f;
        
        [SerializeField] private float effectToPopupTime = 0.3f;
        
        [SerializeField] private float buildingShakeDuration = 0.5f;

        [SerializeField] private float popUpToFinishTime = 0.2f;
        
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // With no affected tiles there is nothing to animate, so the callback fires
            // synchronously and no routine is started.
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
            Vector3[] targetPositions = GetTargetPositions(gameResult);

            // WaitForRoutines holds the sequence until every bolt routine returned by FireBolts
            // has ended, so popups never appear before the bolts land.
            yield return new WaitForRoutines(FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.GenericDamageBolt, 0.5f, 0.1f, 0.0f, 1.0f, boltHeight, true, false, true, boltSpeed, boltMinDuration));

            yield return new WaitForSeconds(effectToPopupTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // AffectedTileData holds each tile's damage at the same index as AffectedTiles and
                // targetPositions.
                int damage = gameResult.AffectedTileData[i];
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], damage, 0.0f);
            }
            
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                if (gameResult.AffectedTiles[i].Building != null)
                {
                    // Only tiles holding a building get the shake, and that building's visuals are
                    // looked up through the service locator on each pass.
                    Services.Get<ITileGraphicsLocator>().Reference.GetBuildingVisuals(gameResult.AffectedTiles[i].Building).BuildingObject.AttackForDuration(buildingShakeDuration);
                }
                
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericDamageAffected);
            }
            
            yield return new WaitForSeconds(popUpToFinishTime);
            
            // Runs once, after the last delay, and hands control back to the caller.
            onFinished();
        }
    }
}
