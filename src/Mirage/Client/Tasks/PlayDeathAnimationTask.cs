using Pelsara.Framework.Routines;
using UnityEngine;
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using System.Linq;
using Pelsara.Framework.Audio;

namespace Pelsara.Mirage.Client.Tasks
{
    public class PlayDeathAnimationTask : TileObjectResultTask
    {
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;
    
        [SerializeField]
        private AudioContext deathAudio;
        private ServiceReference<IAudioService> audioManager;

        private GameResultQueue resultQueue;

        protected override void OnInitialize()
        {
            resultQueue = gameService.Reference.GameResultQueue;
            // Only destroy results for this task's own tile object are handled.
            resultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
        }

        public override void OnReset()
        {
            gameService.Reference.GameResultQueue.RemoveResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
        }

        private void OnTileObjectDestroyed(TileObjectDestroyed gameResult)
        {
            // The sound starts at once, while removing the visuals can be delayed by pending
            // ability results.
            deathAudio.Play(0d);
            // The queue is not held by this result, so later results keep playing while
            // destruction waits.
            Routine.Start(DelayedDestruction(gameResult));
        }

        private IEnumerator DelayedDestruction(TileObjectDestroyed gameResult)
        {
            // One instance is reused for every polling step.
            WaitForSeconds yieldInstruction = new WaitForSeconds(0.5f);
        
            UnitVisuals unitVisuals = visualsManager.Reference.GetUnitVisuals(gameResult.Unit);

            // Every pawn in the squad is killed at once, before waiting on any abilities.
            foreach(Pawn pawn in unitVisuals.Squad.TakePawns(unitVisuals.Squad.TotalPawns, Vector3.zero))
            {
                pawn.KillPawn();
            }
        
            //check to see if there are any remaining game results that indicate that
            //the target unit has other abilities that activate when it is destroyed.
            //because some abilities deal damage when a unit is destroyed, this will cause
            //an infinite recursive loop of events that end up happening after the unit
            //is destroyed. for this reason we must so a check to wait for these events
            //to happen before performing the normal destruction logic.
            bool hasAbilityThatTriggers = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>().Any(r => r.Source == gameResult.Unit);
            while(hasAbilityThatTriggers)
            {
                hasAbilityThatTriggers = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>().Any(r => r.Source == gameResult.Unit);
                yield return yieldInstruction;
            }

            // Visuals are released only once no ability result from this unit remains queued, so
            // those effects can still find the unit's visuals.
            unitVisuals.ReleaseVisuals();
        }
    }
}
