/*
 * Animates a unit attacking a base. Initializing builds an AttackResultGroup for this unit against
 * Base defenders. Once both damage results and both strength results have arrived, OnAttack runs
 * AttackRoutine and calls the group's onFinished when that routine ends. The routine switches on
 * the base's attack shader, sends pawns forward to die in waves with a resupply between waves,
 * then switches the shader off.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UnitAttacksBaseTask : UnitResultTask
    {
        private Squad squad;

        private AttackResultGroup attackResult;

        protected override void OnCreate()
        {
            base.OnCreate();
            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Rebuilt on every initialize, because OnReset detaches and clears it.
            attackResult = new AttackResultGroup(OnAttack, unit, TileObjectType.Base);
        }

        public override void OnReset()
        {
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, Action onFinished)
        {
            // Hooking onFinished to the routine means the second strength result completes only
            // after the animation ends.
            Routine.Start(AttackRoutine(result), this).OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result)
        {
            Base baseObject = (Base)result.attackResult.Defender;
            Graphics.BaseVisuals baseVisuals = visualsManager.Reference.GetBaseVisuals(baseObject);

            //activates the attack AnimationCurves in the base shader
            baseVisuals.ActivateAttack(Mathf.RoundToInt(unitVisuals.WorldPosition.x) - 1);

            // The smaller of the two damage amounts sets how many pawns are spent.
            int damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            // Number of waves. For example, if MAX_PAWNS were 10, damage 25 gives ceil(2.5) = 3
            // waves.
            int amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);

            bool localPlayerOwner = unit.Controller.GetPlayerType() == PlayerType.LocalPlayer;
            // Units of the local player attack along +z and all others along -z. Pawns run 0.7
            // units that way before dying.
            Vector3 attackDirection = new Vector3(0, 0, localPlayerOwner ? 1 : -1);
            Vector3 attackPosition = unitVisuals.WorldPosition + attackDirection * 0.7f;

            //if there is left pawns to kill, do a full Resupply and
            //attack again
            for (int i = 0; i < amountOfResupplies; ++i)
            {
                // TakePawns may return fewer pawns than asked for. Any remainder carries over to
                // the next wave after a full resupply.
                Pawn[] takenPawns = squad.TakePawns(damage, Vector3.zero);
                damage -= takenPawns.Length;
                for(int j = 0; j < takenPawns.Length; j++)
                {
                    Routine.Start(DoSingleAttack(takenPawns[j], attackPosition));
                    // Staggers pawn launches by 0.04 seconds each.
                    yield return new WaitForSeconds(0.04f);
                }

                //only wait for resupply after the first "resupply" has been pulled off
                if (i < amountOfResupplies - 1)
                    yield return squad.FullResupply(attackDirection, 0.004f);
            }

            yield return new WaitForSeconds(0.5f);

            //deactivates attack shader
            baseVisuals.DeactivateAttack();
        }

        private IEnumerator DoSingleAttack(Pawn pawn, Vector3 movePosition)
        {
            // Each pawn dies only after its move routine completes.
            yield return Routine.Start(pawn.MovePawn(movePosition, playRunAnimation: true));
            pawn.KillPawn();
        }
    }
}
