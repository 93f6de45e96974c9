/*
 * Plays a damage visual on every affected tile of an ability result and reports completion once
 * all tiles are done. For each tile it picks a position, spawns a damage icon right away, and
 * builds a promise chain: the shape effect, a building shake, the affected effect, showing the
 * value on the icon, then despawning the icon. The chains for all tiles run side by side, and
 * Promise.All joins them, so onFinished fires after the slowest one. With no affected tiles,
 * onFinished runs synchronously and nothing is spawned.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericShapeDamageListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if(gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }
            
            ShapeAndDamage(gameResult).Done(onFinished);
        }
        
        private IPromise ShapeAndDamage(GenericAbilityEffectResult gameResult)
        {
            var healPromises = new List<IPromise>();
            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var targetPosition = SharedReferences.BoardGraphics.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // A tile that holds a base draws its effects at the base position of the result's
                // player rather than at the tile's own position.
                if(gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                }

                // AffectedTileData is read with the same index as AffectedTiles, so it needs an
                // entry for each affected tile.
                var damage = gameResult.AffectedTileData[i];
                // The icon is taken from the pool when the chain is built, before the shape effect
                // has played.
                var healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Damage,
                    targetPosition,
                    Quaternion.identity).GetComponent<EffectIcon>();
                
                // Copying the tile into a local gives each lambda this iteration's tile; capturing
                // i instead would see the loop's final value.
                var affectedTile = gameResult.AffectedTiles[i];
                
                healPromises.Add(Promise.Routine(ShowShape(targetPosition))
                    .Then(()=> BuildingShake(affectedTile))
                    .Then(() => Promise.Routine(ShowAffected(targetPosition)))
                    .Then(()=> healIcon.ShowValue(damage))
                    .Then(()=> healIcon.Despawn()));
            }
        
            return Promise.All(healPromises);
        }
        
        /// <summary>
        /// Starts a half-second attack animation on the tile's building, if there is one, and
        /// returns an already resolved promise, so the chain does not wait for the shake to end.
        /// </summary>
        private IPromise BuildingShake(Tile tile)
        {
            var building = tile.Building;
            if(building != null)
            {
                SharedReferences.BoardGraphics.GetBuildingVisuals(building).BuildingObject.AttackForDuration(0.5f);
            }
            return Promise.Resolved();
        }
        
        /// <summary>
        /// Yields the effect's start routine, so Promise.Routine resolves only once the shape
        /// effect has played.
        /// </summary>
        private IEnumerator ShowShape(Vector3 position)
        {
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageShape, position,
                    Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return routine;
        }
        
        private IEnumerator ShowAffected(Vector3 startPosition)
        {
            // The affected effect is raised 0.1 units above the target and gets 0 and 0.3 as
            // arguments to its start routine.
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericDamageAffected, startPosition + Vector3.up * 0.1f,
                    Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, 0.3f));

            yield return routine;
        }
    }
}
