/*
 * Animates a generic convert ability result. Bolts fly from the source to each affected tile, then
 * a convert effect spawns on each tile and turns the pawns standing there, and onFinished runs
 * after turnToFinishTime. The bolt stage is timed by a wait of boltDuration rather than by waiting
 * on the bolt routines. For each tile, the pawn transforms come from the unit's squad, or from the
 * hero's single spawned pawn when there is no unit, and are handed to the effect's ConvertRotator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericConvertBoltListener : GenericEffectListener
    {
        [SerializeField] private float boltDuration = 1.0f;
        [SerializeField] private float boltTargetHeightOffset = 1.0f;
        
        [SerializeField] private float turnToFinishTime = 1.0f;
        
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
            
            // The routines returned by FireBolts are not awaited. The wait of boltDuration below,
            // the same value the bolts receive, stands in for their flight time.
            FireBolts(startPosition, targetPositions, VisualEffectsPoolDataItem.GenericConvertBolt, 0.1f, boltTargetHeightOffset, 0.0f, boltDuration, 2, false, false, false, 1f, 0.5f);

            yield return new WaitForSeconds(boltDuration);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // The same pooled instance supplies both the PlayAbilityEffect and the
                // ConvertRotator components used below.
                PoolMember effectPoolMember = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericConvert, targetPosition + Vector3.up * 0.1f, Quaternion.identity);
                Routine.Start(effectPoolMember.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.0f, turnToFinishTime));

                List<Transform> pawnTransformParents = new List<Transform>();
                // A unit takes precedence over a hero on the same tile. A tile with neither passes
                // an empty list to the rotator.
                if (gameResult.AffectedTiles[i].Unit != null)
                {
                    Squad squad = Services.Get<IUnitVisualsLocator>().Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;

                    for (int j = 0; j < squad.PawnList.Count; j++)
                    {
                        pawnTransformParents.Add(squad.PawnList[j].transform);
                    }
                }
                else if (gameResult.AffectedTiles[i].Hero != null)
                {
                    pawnTransformParents.Add(Services.Get<IUnitVisualsLocator>().Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
                }
                
                Routine.Start(effectPoolMember.GetComponent<ConvertRotator>().SetParentForRotationAnimation(pawnTransformParents));
            }
            
            // Matches the length given to the convert effect routines, so they have had their full
            // duration before the callback.
            yield return new WaitForSeconds(turnToFinishTime);
            
            onFinished();
        }
    }
}
