/*
 * Plays a heal effect on a squad when its tile object's strength rises. The filter IsHealResult
 * keeps the last seen strength and stores the difference in change, which OnUnitHeal then passes
 * to the squad. OnInitialize sets the starting baseline from the object's current strength.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Results;

namespace Pelsara.Mirage.Client.Tasks
{
    public class GenericUnitHealTask : TileObjectResultTask
    {
        private ServiceReference<IGameService> gameService;

        private int previousStrenght;
        private int change;

        private Graphics.Squad squad;
    
        protected override void OnCreate()
        {
            base.OnCreate();
            squad = GetComponent<Graphics.Squad>();
        }

        protected override void OnInitialize()
        {
            gameService.Reference.GameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnUnitHeal, IsHealResult);
            previousStrenght = tileObject.Strength;
            change = 0;
        }

        public override void OnReset()
        {
            gameService.Reference.GameResultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnUnitHeal, IsHealResult);
        }

        private bool IsHealResult(TileObjectStrengthChanged gameResult)
        {
            if(!IsResultForMe(gameResult))
            {
                return false;
            }

            // Example: with previous 5, a result of 8 gives change 3 and counts as a heal. A
            // following result of 4 gives change -4 and no heal, but the baseline still becomes 4,
            // so every strength result for this object moves it.
            bool isHeal = gameResult.Strength > previousStrenght;
            change = gameResult.Strength - previousStrenght;
            previousStrenght = gameResult.Strength;
        
            return isHeal;
        }

        private void OnUnitHeal(TileObjectStrengthChanged gameResult, Action onFinished)
        {
            squad.DoHeal(change, onFinished);
        }
    }
}
