/*
 * Animates a generic spawn ability result by firing a bolt from its origin to each affected tile,
 * then spawning a shape effect on every tile and calling onFinished after a short delay. The
 * origin is the player's base position when the ability triggered on play or there is no source
 * tile; otherwise it is the source tile's visual position. Unlike the damage and poison listeners,
 * it builds the start and target positions itself from the board and tile graphics services and
 * fires one bolt per tile.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericBoltSpawnListener : GenericEffectListener
    {
        [SerializeField] private float boltDuration = 0.5f;

        [SerializeField] private float effectToFinishTime = 0.1f;
        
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
            // The source building's ability animation is started without a wait, so it plays
            // alongside the bolts.
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            
            Vector3 startPosition = Vector3.zero;
            // OnPlay results, and results without a source tile, start from the acting player's
            // base.
            if (gameResult.AbilityTriggerType == Configs.AbilityTriggers.AbilityTriggerType.OnPlay ||
                gameResult.SourceTile == null)
            {
                startPosition = Services.Get<IBoardLocator>().Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
            }
            else
            {
                startPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            }

            Vector3[] targetPositions = new Vector3[gameResult.AffectedTiles.Length];
            // One routine per affected tile, all awaited together, so the shapes appear only after
            // the last bolt finishes.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];
            
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                // Each target position is stored so the shape effect later spawns at the same
                // point the bolt flew to.
                targetPositions[i] = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                routines[i] = FireBolt(startPosition, targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnBolt, 0.5f, 0.1f, 0.0f, boltDuration, 2, false, false, false, 1f, 0.5f);
            }

            yield return new WaitForRoutines(routines);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtPosition(targetPositions[i], VisualEffectsPoolDataItem.GenericSpawnShape, 0.05f);
            }
            
            yield return new WaitForSeconds(effectToFinishTime);
            
            // Called after effectToFinishTime, once the shapes have been spawned.
            onFinished();
        }
    }
}
