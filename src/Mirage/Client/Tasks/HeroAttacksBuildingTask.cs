/*
 * Animates this task's hero attacking a building. It registers an AttackResultGroup for Building
 * defenders in OnInitialize and removes its listeners in OnReset. Each reported attack runs
 * AttackRoutine under this task and calls onFinished when that routine ends. The routine turns the
 * pawn toward the building, waits 0.2 s, starts the pawn's attack and the building's attack
 * animation, and stops the building's animation after the pawn's ImpactTime.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class HeroAttacksBuildingTask : HeroResultTask
    {
        AttackResultGroup attackResult;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, hero, Board.TileObjectType.Building);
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
            var attackedBuilding = (Board.Building)result.attackResult.Defender;
            var buildingVisuals = visualsManager.Reference.GetBuildingVisuals(attackedBuilding);

            // This vector points from the building to the hero, so its negation passed to LookAt
            // turns the hero toward the building.
            Vector3 direction = (heroVisuals.WorldPosition - buildingVisuals.transform.position).normalized;

            heroVisuals.SpawnedPawn.LookAt(-direction, 0.3f);

            yield return new WaitForSeconds(0.2f);

            heroVisuals.SpawnedPawn.Attack();
            buildingVisuals.BuildingObject.AttackStart();

            yield return new WaitForSeconds(heroVisuals.SpawnedPawn.ImpactTime);

            // The building's attack animation lasts exactly the attacker pawn's ImpactTime.
            buildingVisuals.BuildingObject.AttackStop();
        }
    }
}
