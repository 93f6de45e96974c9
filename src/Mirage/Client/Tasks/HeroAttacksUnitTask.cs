using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Plays a hero stepping toward a squad and killing its pawns, refilling the squad between
    /// strikes when damage exceeds its size.
    /// </summary>
    public class HeroAttacksUnitTask : HeroResultTask
    {
        AttackResultGroup attackResult;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, hero, Board.TileObjectType.Unit);
        }

        public override void OnReset()
        {
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, System.Action onFinished)
        {
            Routine.Start(AttackRoutine(result), this)
                .OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result)
        {
            // Damage is the smaller of the two amounts. With MAX_PAWNS of 5, a damage of 12 gives
            // three strikes, taking 5, 5 and 2 pawns.
            var attackedUnit = (Board.Unit)result.attackResult.Defender;
            var unitVisuals = visualsManager.Reference.GetUnitVisuals(attackedUnit);

            //Damage is dealt by the least of the attackers values, or the defenders current value.
            int damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);

            //We can sometimes have cases where our damage exceeds the max amount of pawns in a squad,
            //so we should loop this block of code to one-by-one kill of the pawns in a squad.
            int amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);

            //We calculate the attack direction between the enemy and the attacker to make the
            //attacked pawn get knocked back nicely in the correct direction.
            Vector3 attackDirection = (unitVisuals.WorldPosition - heroVisuals.WorldPosition).normalized;

            // The hero covers about half a tile toward the unit before the first strike.
            yield return heroVisuals.SpawnedPawn.MovePawn(heroVisuals.WorldPosition + attackDirection * 0.45f, DG.Tweening.Ease.Linear);

            for (int i = 0; i < amountOfResupplies; i++)
            {
                // Pawns are taken in the direction opposite the attack, so they are knocked back
                // away from the hero.
                var attackedPawns = unitVisuals.Squad.TakePawns(damage, -attackDirection);

                // The remaining damage goes down by the pawns actually taken, so later strikes ask
                // only for what is left.
                damage -= attackedPawns.Length;

                heroVisuals.SpawnedPawn.Attack();

                yield return new WaitForSeconds(heroVisuals.SpawnedPawn.ImpactTime);

                for (int pawnIndex = 0; pawnIndex < attackedPawns.Length; pawnIndex++)
                {
                    attackedPawns[pawnIndex].KillPawn();
                }

                //Don't run the resupply animation on the last resupply cycle.
                if (i < amountOfResupplies - 1)
                {
                    // The squad is refilled before the next strike so there are pawns to kill.
                    yield return unitVisuals.Squad.FullResupply(attackDirection, 0.004f);
                }
            }

            //If the squad is empty, run the default resupply.
            if (unitVisuals.Squad.IsResupplyNeeded())
            {
                yield return unitVisuals.Squad.RequestResupply();
            }

            // The indicator is updated last so it shows the strength after any resupply.
            unitVisuals.UpdateStrengthIndicator();
        }
    }
}
