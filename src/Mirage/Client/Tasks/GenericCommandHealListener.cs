/*
 * Plays a two-stage visual for a generic command-and-heal ability result: a command effect on
 * every affected tile, then a heal effect on every affected tile, then the completion callback.
 * ShowVisuals runs ShowCommanded before ShowHealed. Both stages place pooled effects 0.2 units
 * above each tile's visual position. The command stage waits for all of its effect routines, while
 * the heal stage starts its routines and only waits a fixed 0.3 seconds.
 */
using System;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericCommandHealListener : GenericEffectListener
    {
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length == 0)
            {
                onFinished();
                return;
            }
            
            Routine.Start(ShowVisuals(gameResult, onFinished));
        }
        
        private IEnumerator ShowVisuals(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // The command effects are finished before any heal effect spawns.
            yield return ShowCommanded(gameResult);
            yield return ShowHealed(gameResult);
            
            onFinished();
        }
        
        private IEnumerator ShowHealed(GenericAbilityEffectResult gameResult)
        {
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                // Heal routines are not kept, so their 1.0 duration can outlast the 0.3 second
                // wait below and the callback may run while they still play.
                Routine.Start(SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, targetPosition + Vector3.up * 0.2f, Quaternion.identity).GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.0f, 1.0f));
            }

            yield return new WaitForSeconds(0.3f);
            
        }
        private IEnumerator ShowCommanded(GenericAbilityEffectResult gameResult)
        {
            // One routine per tile, each running a 0.5 effect, collected so the stage ends only
            // when all of them have ended.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                Vector3 targetPosition = Services.Get<ITileGraphicsLocator>().Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                PlayAbilityEffect ability = SimplePool.SpawnType(VisualEffectsPoolDataItem.GenericCommandAffected, targetPosition + Vector3.up * 0.2f, Quaternion.identity).GetComponent<PlayAbilityEffect>();
                routines[i] = Routine.Start(ability.TriggerStartEffectRoutine(0.0f, 0.5f));
            }
            
            yield return new WaitForRoutines(routines);
        }
    }
}
