/*
 * Animates this task's hero charging into a base. OnInitialize registers an AttackResultGroup for
 * attacks whose defender is of type Base, and OnReset removes its listeners and drops it, so the
 * two must pair up. Each reported attack runs AttackRoutine as a Routine owned by this task, with
 * onFinished hooked to its finish event. The routine activates the base's attack visuals, moves
 * the pawn forward, removes the hero from the board and its visuals, shakes the camera twice 0.5 s
 * apart, and finally deactivates the base attack.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class HeroAttacksBaseTask : HeroResultTask
    {
        [SerializeField]
        private float shakeAmount = 0.4f, shakeDuration = 0.8f;

        private ServiceReference<Camera.CameraEffects> cameraEffects;

        AttackResultGroup attackResult;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // hero comes from HeroResultTask and must already be set by base.OnInitialize.
            attackResult = new AttackResultGroup(OnAttack, hero, Board.TileObjectType.Base);
        }

        public override void OnReset()
        {
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, System.Action onFinished)
        {
            // onFinished is attached to the routine's finish event, so the caller resumes only
            // after the whole routine, including the final wait, is done.
            Routine.Start(AttackRoutine(result), this)
                .OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result)
        {
            var attackedBase = (Board.Base)result.attackResult.Defender;
            var baseVisuals = visualsManager.Reference.GetBaseVisuals(attackedBase);

            // The argument is the hero's x rounded to an int, minus one. For example, x = 3.4
            // gives 2.
            baseVisuals.ActivateAttack(Mathf.RoundToInt(heroVisuals.WorldPosition.x) - 1);

            // The local player's heroes move toward +z and all others toward -z. The pawn travels
            // 0.9 units from its current world position.
            bool isTop = hero.Controller.GetPlayerType() == Configs.Players.PlayerType.LocalPlayer;
            Vector3 finalDirection = new Vector3(0, 0, isTop ? 1 : -1);
            Vector3 finalDestination = heroVisuals.WorldPosition + finalDirection * 0.9f;

            yield return heroVisuals.SpawnedPawn.MovePawn(finalDestination, Ease.Linear);

            // These run only after the move completes: the pawn despawns, the last tile is
            // cleared, the strength indicator is set to zero, and the visuals are released.
            heroVisuals.SpawnedPawn.Despawn();
            heroVisuals.Item.LastTile.RemoveTileObject();
            heroVisuals.StrengthIndicator.Instance.SetStrengthValue(0);
            heroVisuals.Release();

            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40f, false, true);

            //We do a wait for seconds instead of a wait for completion to give more time in the 1-vs-1 end case
            //to properly see the destroyed base.
           
            yield return new WaitForSeconds(0.5f);

            // This second shake uses the same settings 0.5 s after the first; DeactivateAttack
            // comes 0.5 s later still.
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount, 15, 40f, false, true);

            yield return new WaitForSeconds(0.5f);
                        
            baseVisuals.DeactivateAttack();
        }
    }
}
