/*
 * Animates a generic destroy ability result with promises instead of coroutines. A death bolt
 * flies to each affected tile, a destroy effect spawns where each bolt lands, and onFinished runs
 * once every per-tile promise has resolved. The start point is the acting player's base for OnPlay
 * triggers and the source tile's visual position otherwise. Targets holding a base are redirected
 * to the base controller's base position, and the target is lifted 0.5 units.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.AbilityTriggers;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericDestroyBoltListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }
            
            FireBolts(gameResult)
                .Done(onFinished);
        }

        /// <summary>
        /// Builds one promise per affected tile and combines them with Promise.All, so the returned
        /// promise resolves after every bolt and its follow-up effect.
        /// </summary>
        private IPromise FireBolts(GenericAbilityEffectResult gameResult)
        {
            Vector3 startPosition = Vector3.zero;
            // Any trigger other than OnPlay reads SourceTile's visuals, so a source tile is needed
            // in that case.
            if (gameResult.AbilityTriggerType == AbilityTriggerType.OnPlay)
            {
                startPosition = Services.Get<IBoardLocator>().Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
            }
            else
            {
                startPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            }

            List<IPromise> promiseList = new List<IPromise>();
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // A target tile holding a base is aimed at its owner's base position, not at the
                // tile itself.
                if (gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = Services.Get<IBoardLocator>().Reference
                        .GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
                }
                
                // The pooled bolt is spawned at the raised start, while the routine below receives
                // the unraised startPosition and the raised targetPosition.
                Vector3 startPositionWithHeightOffset = startPosition + Vector3.up * 0.5f;
                targetPosition += Vector3.up * 0.5f;

                PlayBoltEffect boltEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDeathBolt, startPositionWithHeightOffset, Quaternion.identity).GetComponent<PlayBoltEffect>();
                // Sets a straight board-to-board path on each spawned instance before its routine
                // starts.
                boltEffect.pathTypes = PlayBoltEffect.PathTypes.BoardToBoardStraight;
                
                promiseList.Add(Promise.Routine(boltEffect
                    .TriggerStartEffectRoutine(startPosition, targetPosition, 0.2f, 0.8f, 0.3f))
                    .Then(() =>
                    {
                        // targetPosition is declared inside the loop, so each callback captures
                        // its own tile's raised position.
                        SpawnEffectAtPosition(targetPosition, VisualEffectsPoolDataItem.GenericDestroyEffect);
                    }));
            }
            
            return Promise.All(promiseList);
        }
    }
}
