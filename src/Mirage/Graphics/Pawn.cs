/*
 * Animates a pooled board pawn through Animator triggers and DOTween sequences for spawning,
 * walking, attack lunges and death, each spawning a pooled effect at the pawn's position. The
 * Animator is fetched in OnPool, so every animation method needs the pawn to have been pooled
 * first. Walks and attacks share movementSequence: a new move waits for one still playing, and
 * OnDespawn clears it for the next use. The coroutine methods yield until their sequence
 * completes.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using Pelsara.Mirage.Client.Tasks;

namespace Pelsara.Mirage.Graphics
{
    public class Pawn : MonoBehaviour, IOnPool, IOnDespawn
    {
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Spawn";

        [SerializeField, AnimatorState]
        private string spawnAnimationWaitState = "Spawn";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string moveAnimationTrigger = "Move";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string idleAnimationTrigger = "Idle";

        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string deathAnimationTrigger = "Death";

        /// <summary>
        /// Length of the routine KillPawn returns; the despawn is scheduled separately, after
        /// deathAnimationDuration.
        /// </summary>
        [SerializeField]
        private float deathFinishTime = 0.5f;
        [SerializeField]
        private float deathAnimationDuration = 1f;

        [SerializeField]
        private float attackAnimationDuration = 0.3f;

        private Animator animator;

        [SerializeField] private Renderer[] rendererList;
        [SerializeField] private Material localPlayerMaterial;
        [SerializeField] private Material remotePlayerMaterial;
        [SerializeField] private AudioGroup spawnAudio, deathAudio;

        [HeaderAttribute("Attack"), SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string chargeAnimationTrigger;
        [SerializeField, AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string attackAnimationTrigger;

        /// <summary>
        /// Duration of both the turn toward the target and the turn back.
        /// </summary>
        private const float rotateInSeconds = 0.05f;
        /// <summary>
        /// Walk speed in units per second: a 3.4 unit move takes 3.4 / 1.7 = 2 s.
        /// </summary>
        public const float moveSpeed = 1.7f;
        private const float attackMoveSpeed = 1.33f;
        /// <summary>
        /// Move or attack sequence shared by MovePawn and MoveAttack; null when none is pending.
        /// </summary>
        private Sequence movementSequence;

        public void OnPool()
        {
            animator = GetComponent<Animator>();
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void SpawnPawn(Vector3 position, Action onFinished)
        {
            transform.position = position;

            SpawnEffect(VisualEffectsPoolDataItem.GenericPawnSpawn);

            animator.SetTrigger(spawnAnimationTrigger);
            animator.WaitForStateFinish(spawnAnimationWaitState, onFinished);
        }

        public IEnumerator MovePawn(Vector3 targetPosition, bool playRunAnimation)
        {
            // A sequence that is no longer playing is killed with completion, so the transform
            // jumps to its end state; one still playing is waited for instead.
            if (movementSequence != null && !movementSequence.IsPlaying())
            {
                movementSequence.Kill(true);
                movementSequence = null;
            }

            if (movementSequence != null)
                yield return movementSequence.WaitForCompletion();

            yield return null;

            movementSequence = DOTween.Sequence();

            if (playRunAnimation)
                animator.SetTrigger(moveAnimationTrigger);

            // Saved so the pawn turns back to its previous facing after the move.
            var originalAngles = transform.eulerAngles;
            var distance = Vector3.Distance(transform.position, targetPosition);

            // The turn is skipped when already at the target; the move then has zero distance and
            // zero duration.
            if (targetPosition != transform.position)
                movementSequence.Append(transform.DOLookAt(targetPosition, rotateInSeconds, AxisConstraint.None));
            movementSequence.Append(transform.DOMove(targetPosition, distance / moveSpeed).SetEase(Ease.Linear));
            movementSequence.Append(transform.DORotate(originalAngles, rotateInSeconds));

            movementSequence.OnComplete(() => animator.SetTrigger(idleAnimationTrigger));

            yield return movementSequence.WaitForCompletion();
        }

        public IEnumerator MoveAttack(Vector3 targetPosition, float distanceToTarget, Ease moveEase = Ease.OutQuad)
        {
            // Unlike MovePawn, a stale sequence is killed without completing, so its tweens stop
            // where they are.
            if (movementSequence != null && !movementSequence.IsPlaying())
            {
                movementSequence.Kill(false);
                movementSequence = null;
            }

            animator.SetTrigger(moveAnimationTrigger);

            if (movementSequence != null)
                yield return movementSequence.WaitForCompletion();

            movementSequence = DOTween.Sequence();

            var delta = targetPosition - transform.position;
            var deltaTarget = delta.normalized;
            // Stops distanceToTarget short of the target, never below zero. Example: target 3
            // units away, distanceToTarget 1: moves 2 units in 2 / 1.33 ≈ 1.5 s and fires the
            // attack at 1.5 − 0.3 = 1.2 s; a target within distanceToTarget gives no movement and
            // an attack at time 0.
            var deltaMagnitude = Mathf.Max(0, delta.magnitude - distanceToTarget);

            var moveDuration = deltaMagnitude / attackMoveSpeed;

            var attackStartTime = Mathf.Max(0, moveDuration - attackAnimationDuration);

            targetPosition = transform.position + deltaTarget * deltaMagnitude;

            movementSequence.Append(transform.DOLookAt(targetPosition, rotateInSeconds, AxisConstraint.None));
            // Joined, so turning and moving run together rather than one after the other.
            movementSequence.Join(transform.DOMove(targetPosition, moveDuration).SetEase(moveEase));

            movementSequence.InsertCallback(attackStartTime, () =>
            {
                SpawnEffect(VisualEffectsPoolDataItem.GenericPawnAttack);
                animator.SetTrigger(attackAnimationTrigger);
            });
            movementSequence.AppendCallback(() =>
            {
                animator.SetTrigger(idleAnimationTrigger);
            });

            movementSequence.Play();

            yield return movementSequence.WaitForCompletion();
        }

        public Routine KillPawn()
        {
            SpawnEffect(VisualEffectsPoolDataItem.GenericPawnDeath);

            animator.SetTrigger(deathAnimationTrigger);
            deathAudio.PlayRandom();

            // The despawn runs independently of the returned routine; with the default values the
            // routine ends at 0.5 s and the pawn is despawned at 1 s.
            Routine.WaitForSeconds(deathAnimationDuration, () => Despawn());
            return Routine.WaitForSeconds(deathFinishTime);
        }

        public void Despawn()
        {
            SimplePool.Despawn(gameObject);
        }

        public void SetPlayerColor(PlayerType playerType)
        {
            // Any player type other than RemotePlayer gets the local material.
            Material mat = localPlayerMaterial;
            switch (playerType)
            {
                case PlayerType.RemotePlayer: mat = remotePlayerMaterial; break;
                default: mat = localPlayerMaterial; break;
            }

            for (var i = 0; i < rendererList.Length; i++)
                rendererList[i].material = mat;
        }

        public void OnDespawn()
        {
            // Drops the reference so a reused pawn neither waits on nor kills a sequence from its
            // previous use.
            movementSequence = null;
        }

        protected void SpawnEffect(VisualEffectsPoolDataItem effect)
        {
            // Spawns the pooled effect at the pawn's position and starts its start-effect routine
            // with argument 0.
            var member = SimplePool.SpawnType(effect, this.transform.position);
            if (member == null)
                Debug.LogError(effect + " is NULL");
            var effectTask = member.GetComponent<PlayAbilityEffect>();
            if (effectTask == null)
                Debug.LogError(effect + " has no PlayAbilityEffect");
            Routine.Start(effectTask.TriggerStartEffectRoutine(0));
        }
    }
}
