/*
 * Plays a heal-command visual on every affected tile of an ability result and reports completion
 * when all tiles are done. For each tile it spawns a heal icon at the chosen position and chains
 * four steps: the command shape effect, the commanded effect, the heal effect, and showing the
 * value before despawning the icon. The per-tile chains run side by side, and Promise.All gates
 * onFinished on all of them. An empty tile list finishes synchronously without spawning anything.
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
    public class GenericShapeHealCommandListener : GenericEffectListener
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
                // When the tile holds a base, every effect and the icon go to the base position of
                // the result's player instead of the tile.
                if(gameResult.AffectedTiles[i].Base != null)
                {
                    targetPosition = SharedReferences.BoardEffect.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
                }

                // AffectedTileData is indexed in step with AffectedTiles, so both arrays must line
                // up.
                var damage = gameResult.AffectedTileData[i];
                // targetPosition, damage and healIcon are declared inside the loop, so each tile's
                // lambdas capture their own values.
                var healIcon = SimplePool.SpawnType(EffectIconPoolDataItem.Heal,
                    targetPosition,
                    Quaternion.identity).GetComponent<EffectIcon>();
                
                // Each step waits for the previous one, so the heal effect starts only after the
                // commanded effect's routine has ended.
                healPromises.Add(Promise.Routine(ShowShape(targetPosition))
                    .Then(() => Promise.Routine(ShowCommanded(targetPosition)))
                    .Then(() => Promise.Routine(ShowHealed(targetPosition)))
                    .Then(()=> healIcon.ShowValue(damage))
                    .Then(()=> healIcon.Despawn()));
            }
        
            return Promise.All(healPromises);
        }
        
        private IEnumerator ShowShape(Vector3 position)
        {
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericHealCommandShape, position,
                    Quaternion.identity)
                .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return routine;
        }
        
        private IEnumerator ShowCommanded(Vector3 startPosition)
        {
            // The commanded effect sits 0.1 units above the target and gets 0 and 0.3 as arguments
            // to its start routine.
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericCommandAffected, startPosition + Vector3.up * 0.1f,
                        Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0, 0.3f));

            yield return routine;
        }
        
        private IEnumerator ShowHealed(Vector3 startPosition)
        {
            // The healed effect is also lifted 0.1 units and yields until its default start
            // routine finishes.
            var routine = Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, startPosition + Vector3.up * 0.1f,
                    Quaternion.identity)
                    .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return routine;
        }
    }
}
