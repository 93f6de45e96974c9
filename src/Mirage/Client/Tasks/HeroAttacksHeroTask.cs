/*
 * Animates a duel between this task's hero and another hero. It registers an AttackResultGroup for
 * Hero defenders in OnInitialize and removes its listeners in OnReset. Each reported attack runs
 * AttackRoutine under this task and calls onFinished when that routine ends. Both pawns turn to
 * face each other, wait 0.2 s, and attack at the same time.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class HeroAttacksHeroTask : HeroResultTask
    {
        AttackResultGroup attackResult;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, hero, Board.TileObjectType.Hero);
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
            var attackedHero = (Board.Hero)result.attackResult.Defender;
            var attackedHeroVisuals = visualsManager.Reference.GetHeroVisuals(attackedHero);

            // The vector points from the defender to the attacker, so the defender looks along it
            // and the attacker along its negation.
            Vector3 direction = (heroVisuals.WorldPosition - attackedHeroVisuals.WorldPosition).normalized;

            attackedHeroVisuals.SpawnedPawn.LookAt(direction, 0.3f);
            heroVisuals.SpawnedPawn.LookAt(-direction, 0.3f);

            yield return new WaitForSeconds(0.2f);

            heroVisuals.SpawnedPawn.Attack();
            attackedHeroVisuals.SpawnedPawn.Attack();

            // When this hero's Strength is above zero, the wait uses the attacker's ImpactTime; at
            // zero or below, it uses the defender's ImpactTime.
            yield return new WaitForSeconds(hero.Strength > 0 ? heroVisuals.SpawnedPawn.ImpactTime : attackedHeroVisuals.SpawnedPawn.ImpactTime);
        }
    }
}
