/*
 * Plays a heal visual on every affected tile of an ability result, then reports completion. Each
 * tile gets a heal icon at its position, then a chain that plays the heal shape effect, then the
 * heal effect, then shows the value on the icon and despawns it. All per-tile chains run at the
 * same time, and Promise.All resolves only when every one has ended, which triggers onFinished.
 * With no affected tiles, the callback runs at once.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericShapeHealListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;
        
        public override void OnResultActivated(GenericAbilityEffectResult gameResult, System.Action onFinished)
        {
            if(gameResult.AffectedTiles.Length == 0)
            {
                onFinished.Invoke();
                return;
            }
            
            ShapeAndHeal(gameResult).Done(onFinished);
        }
        
        private IPromise ShapeAndHeal(GenericAbilityEffectResult gameResult)
        {
            var healPromises = new List<IPromise>();
            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var targetPosition = SharedReferences.BoardGraphics.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                if(gameResult.AffectedTiles[i].Base != null)
                {
                    // Tiles holding a base are shown at the base position of the result's player,
                    // not at the tile.
                    targetPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                }

                // The value comes from AffectedTileData at the same index, so that array must have
                // an entry per affected tile.
                var damage = gameResult.AffectedTileData[i];
                // The icon is spawned before the shape plays and stays until the chain's last step
                // despawns it.
                var healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Heal,
                    targetPosition,
                    Quaternion.identity).GetComponent<EffectIcon>();
                
                healPromises.Add(Promise.Routine(ShowShape(targetPosition))
                    .Then(() => Promise.Routine(ShowAffected(targetPosition)))
                    .Then(()=> healIcon.ShowValue(damage))
                    .Then(()=> healIcon.Despawn()));
            }
        
            return Promise.All(healPromises);
        }
        
        private IEnumerator ShowShape(Vector3 position)
        {
            // Yielding the start routine keeps Promise.Routine pending until the shape effect is
            // done.
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealShape, position,
                    Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return routine;
        }
        
        private IEnumerator ShowAffected(Vector3 startPosition)
        {
            // Raised 0.1 units above the target so the heal effect appears over the tile.
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, startPosition + Vector3.up * 0.1f,
                    Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return routine;
        }
    }
}
