/*
 * Animates a generic poison ability result. When the source tile has a building, that building's
 * ability animation plays first and the bolts start higher. Poison bolts then fly to every
 * affected tile and a hit effect spawns on each. Damage popups appear only if any damage was
 * dealt, and a poison status effect is left on tiles whose target keeps some strength. ShowEffect
 * is one coroutine timed by the serialized fields, and onFinished is invoked once at its end.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltPoisonListener : GenericEffectListener
    {
        [SerializeField] private float boltMinDuration = 0.5f;
        [SerializeField] private float boltSpeed = 1.0f;
        [SerializeField] private float boltHeight = 0.6f;
        
        /// <summary>
        /// Vertical offset for the bolt start, used only when the source tile has a building;
        /// otherwise the start offset stays 0.
        /// </summary>
        [SerializeField] private float buildingBoltStartHeight = 1.0f;
        [SerializeField] private float buildingAnimationToEffect = 0.5f;
        
        [SerializeField] private float effectToPopupTime = 0.3f;
        [SerializeField] private float popupTimeToStatusEffectTime = 0.2f;
        [SerializeField] private float statusEffectToFinishTime = 0.2f;
        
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
            Vector3[] targetPositions = GetTargetPositions(gameResult);
            float startVerticalOffset = 0.0f;

            // A building source starts its ability animation and then waits
            // buildingAnimationToEffect, so the bolts leave after the animation has begun.
            if (gameResult.SourceTile.Building != null)
            {
                startVerticalOffset = buildingBoltStartHeight;
                
                TriggerBuildingAbilityAnimation(gameResult.SourceTile);
                
                yield return new WaitForSeconds(buildingAnimationToEffect);
            }

            // Waits for every bolt routine before any hit effect or popup is shown.
            yield return new WaitForRoutines(FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.GenericPoisonBolt, startVerticalOffset, 0.1f, 0.0f, 1.0f, boltHeight, true, false, true, boltSpeed, boltMinDuration));
        
            // Sum of all per-tile values; it only decides whether the popup stage runs.
            int totalTilesStrengthAffected = 0;
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericPoisonAffected);
                totalTilesStrengthAffected += gameResult.AffectedTileData[i];
            }

            // If the sum is not positive, both the popups and the effectToPopupTime wait are
            // skipped but the status stage still follows. If the sum is positive, every tile gets
            // a popup, including tiles whose own value is 0.
            if (totalTilesStrengthAffected > 0)
            {
                yield return new WaitForSeconds(effectToPopupTime);
                
                for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                {
                    ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], gameResult.AffectedTileData[i], 0.0f);
                }
            }

            yield return new WaitForSeconds(popupTimeToStatusEffectTime);
            
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                int strengthToBeRemoved = gameResult.AffectedTileData[i];

                // The status effect is placed only where strength stays above 0 after losing this
                // tile's value. For example, strength 3 with value 2 leaves 1 and the effect
                // shows, while 3 with 3 leaves 0 and it does not.
                if ((gameResult.AffectedTiles[i].TileObject.Strength - strengthToBeRemoved) > 0)
                {
                    SpawnStatusEffectAtTile(gameResult.AffectedTiles[i], VisualEffectsPoolDataItem.GenericPoisonStatusEffect);
                }
            }
            
            yield return new WaitForSeconds(statusEffectToFinishTime);
            
            onFinished();
        }
    }
}
