using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using DG.Tweening;
using Pelsara.Pooling;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// A pawn representing a hero
    /// </summary>
    public class HeroPawn : MonoBehaviour
    {
        /// <summary>
        /// Spawn animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Spawn";

        /// <summary>
        /// Time to wait before continuing spawn animation
        /// </summary>
        [SerializeField]
        [AnimatorState]
        private string spawnWaitState = "Spawn";

        /// <summary>
        /// Reset animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string resetAnimationTrigger = "Reset";

        /// <summary>
        /// Move animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string moveAnimationTrigger = "Move";

        /// <summary>
        /// Idle animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string idleAnimationTrigger = "Idle";

        /// <summary>
        /// Ability animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityAnimationTrigger = "Ability";

        /// <summary>
        /// Time to wait before ability animation to finish
        /// </summary>
        [SerializeField]
        [AnimatorState]
        private string abilityWaitState = "Ability";

        /// <summary>
        /// Ability with loop animation starting name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityLoopStartAnimationTrigger = "AbilityLoopStart";

        /// <summary>
        /// Ability with loop animation ending name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string abilityLoopEndAnimationTrigger = "AbilityLoopEnd";

        [SerializeField]
        private float rotateInSeconds = 0.1f;
        /// <summary>
        /// Units per second. Move time is distance / moveSpeed, so 3 units at 0.6 take 5 s. Zero
        /// gives an infinite duration.
        /// </summary>
        [SerializeField]
        private float moveSpeed = 0.6f;

        [Header("Attack")]
        /// <summary>
        /// Attack animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string attackAnimationTrigger = "Attack";

        /// <summary>
        /// Time to wait before attack animation to finish
        /// </summary>
        [SerializeField]
        [AnimatorState]
        private string attackWaitState = "Attack";

        /// <summary>
        /// Time to wait before showing attack impact effect
        /// </summary>
        [SerializeField]
        private float impactTime = 0.366666f;

        [SerializeField]
        private float shakeAmount = 0.4f;

        [SerializeField]
        private float shakeDuration = 0.8f;

        [Header("Death")]
        /// <summary>
        /// Death animation name
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string deathAnimationTrigger = "Death";

        /// <summary>
        /// Time to wait before death animation to finish
        /// </summary>
        [SerializeField]
        private float deathAnimationDuration = 1;

        /// <summary>
        /// Local animator
        /// </summary>
        private Animator animator;

        /// <summary>
        /// Renderers(s) for hero
        /// </summary>
        [SerializeField]
        private Renderer[] rendererList;

        /// <summary>
        /// Material to use for local player
        /// </summary>
        [SerializeField]
        private Material localPlayerMaterial;

        /// <summary>
        /// Material to use for remote player
        /// </summary>
        [SerializeField]
        private Material remotePlayerMaterial;

        // Audio
        [SerializeField]
        private AudioGroup spawnAudio;

        [SerializeField]
        private AudioGroup moveAudio;

        [SerializeField]
        private AudioGroup attackAudio;

        [SerializeField]
        private AudioGroup deathAudio;

        // Camera effects
        private ServiceReference<CameraEffects> cameraEffects;

        public float MoveSpeed {
            get
            {
                return moveSpeed;
            }
            set {
                moveSpeed = value;
            }
        }

        public float ImpactTime {
            get
            {
                return impactTime;
            }
        }

        /// <summary>
        /// Tweening engine for movement
        /// </summary>
        private Tween movementTween;

        /// <summary>
        /// Looking direction for pawn
        /// </summary>
        private Vector3 forwardDirection;

        private AnimationTriggers animationTriggers;

        /// <summary>
        ///  Called when pooled
        /// </summary>
        public void Awake()
        {
            /*
             * Get local references
            */
            animator = GetComponent<Animator>();
        }

        /// <summary>
        /// Creates a pawn
        /// </summary>
        public Routine Spawn()
        {
            // Check is not null
            if (spawnAudio != null)
            {
                // Play spawn sound
                spawnAudio.PlayRandom();
            }

            /*
             * Spawn
             */
            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroSpawn);

            // The sound and spawn effect start at once; only the trigger waits for the animator to
            // initialise.
            animator.OnInitialisation(() =>
            {
                animator.SetTrigger(spawnAnimationTrigger);
            });

            // Wait for spawn animation to finish
            return animator.WaitForStateFinish(spawnWaitState);
        }

        /// <summary>
        /// This does not kill a running movement tween, which keeps moving the pawn afterwards.
        /// </summary>
        public void MovePawnInstant(Vector3 targetPosition)
        {
            transform.position = targetPosition;
        }

        /// <summary>
        /// Moves this hero's pawn to the given position
        /// </summary>
        /// <param name="targetPosition"></param>
        public Routine MovePawn(Vector3 targetPosition, Ease ease = Ease.Linear)
        {
            return Routine.Start(MovePawnEnumerator(targetPosition, ease));
        }

        private IEnumerator MovePawnEnumerator(Vector3 targetPosition, Ease ease = Ease.Linear) {
            // Kill movement
            KillMovement();

            if (moveAudio != null) {
                moveAudio.PlayRandom();
            }

            // Start moving animation
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityWaitState)) {
                // The move trigger is skipped while the ability state plays, so walking does not
                // cut the ability animation short. The idle trigger on completion follows the same
                // rule.
                animator.SetTrigger(moveAnimationTrigger);
            }

            // Initialise movement duration
            float distance = Vector3.Distance(transform.position, targetPosition);

            // Start movement sequence
            Sequence movementSequence = DOTween.Sequence();
            // Kept in a field so KillMovement, LookAt and a later MovePawn can stop this sequence.
            this.movementTween = movementSequence;

            // Rotate to position
            if (targetPosition != transform.position) movementSequence.Append(transform.DOLookAt(targetPosition, this.rotateInSeconds, AxisConstraint.None));
            
            // Move to position
            movementSequence.Append(transform.DOMove(targetPosition, distance / this.moveSpeed).SetEase(ease));

            // Stop animation
            movementSequence.OnComplete(() =>
            {
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityWaitState)) {
                    animator.SetTrigger(idleAnimationTrigger);
                }
            });

            // Play sequence
            movementSequence.Play();

            // Wait for movement
            yield return movementSequence.WaitForCompletion();

            // The move loop sound stops only after the sequence completes.
            if (moveAudio != null) {
                moveAudio.Stop();
            }
        }

        public void LookAt(Vector3 direction, float duration)
        {
            KillMovement();
            // The direction is relative to the current position, unlike LookAtTarget, which takes
            // a world point.
            movementTween = transform.DOLookAt(transform.position + direction, duration);
        }

        public void LookAtTarget(Vector3 target, float duration)
        {
            KillMovement();
            movementTween = transform.DOLookAt(target, duration);
        }

        public void LookForward(float duration = 0.5f)
        {
            // forwardDirection is set only by SetPlayer; before that it is zero, so this looks at
            // the pawn's own position.
            LookAt(forwardDirection, duration);
        }

        /// <summary>
        /// Instantly stops the movement of this pawn
        /// </summary>
        private void KillMovement()
        {
            // Only a playing tween is killed; a paused or finished one is left as it is.
            if (movementTween != null)
            {
                if (movementTween.IsPlaying())
                {
                    movementTween.Kill();
                }
            }
        }

        public Routine Attack() {
            if (attackAudio != null)
            {
                attackAudio.PlayRandom();
            }

            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroAttack);
            animator.SetTrigger(attackAnimationTrigger);

            // The shake is delayed to the impact frame and runs even if the attack animation is
            // cut off. ImpactTime exposes the same delay to callers.
            Routine.WaitForSeconds(impactTime, () => {
                cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount);
            });

            // Wait for attack animation to finish
            return animator.WaitForStateFinish(attackWaitState);
        }

        /// <summary>
        /// Called when the hero this belongs to is killed
        /// </summary>
        public Routine KillPawn()
        {
            if (deathAudio != null)
            {
                deathAudio.PlayRandom();
            }

            // Kill movement
            KillMovement();

            SpawnEffect(VisualEffectsPoolDataItem.GenericHeroDeath);
            animator.SetTrigger(deathAnimationTrigger);
            // Death waits a fixed time rather than an animator state, then despawns, which also
            // resets the animator.
            return Routine.WaitForSeconds(deathAnimationDuration, Despawn);
        }

        /// <summary>
        /// Despawns the pawn
        /// </summary>
        public void Despawn()
        {
            // Kill movement
            KillMovement();

            // Reset animator
            animator.SetTrigger(resetAnimationTrigger);

            // Deactivate this
            SimplePool.Despawn(gameObject);
        }

        /// <summary>
        /// Sets the players information
        /// </summary>
        /// <param name="playerType">Local or remote</param>
        public void SetPlayer(PlayerType playerType)
        {
            // Any player type other than the two handled keeps the local material.
            Material materialToUse = localPlayerMaterial;

            switch (playerType)
            {
                case PlayerType.LocalPlayer:
                    materialToUse = localPlayerMaterial;
                    break;
                case PlayerType.RemotePlayer:
                    materialToUse = remotePlayerMaterial;
                    break;
                default:
                    break;
            }

            // Local players face +z and every other type faces -z, matching the two sides of the
            // board.
            forwardDirection = new Vector3(0, 0, playerType == PlayerType.LocalPlayer ? 1 : -1);

            for (int i = 0; i < rendererList.Length; i++)
            {
                Renderer next = rendererList[i];

                // Set material
                next.material = materialToUse;
            }
        }

        /// <summary>
        /// Starts the ability animation
        /// </summary>
        public Routine TriggerAbilityAnimation()
        {
            // Check note null
            if (animator == null)
            {
                // No animation to play
                return Routine.WaitForSeconds(0);
            }

            // Start animation
            animator.SetTrigger(abilityAnimationTrigger);

            // Wait for ability animation to finish, return the wait routine
            return animator.WaitForStateFinish(abilityWaitState);
        }

        protected void SpawnEffect(VisualEffectsPoolDataItem effect)
        {
           Routine.Start(SimplePool.SpawnType(effect, transform.position, Quaternion.identity)
               .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());
        }

        public void StartAbilityLoop(params int[] id) {
            animator.SetTrigger(abilityLoopStartAnimationTrigger);

            // AnimationTriggers is fetched lazily and only when ids are given. With no ids, only
            // the animator trigger is set.
            if (id.Length > 0 && animationTriggers == null) animationTriggers = this.GetComponent<AnimationTriggers>();

            for (int i = 0; i < id.Length; i++)
            {
                animationTriggers.PlayParticle(id[i]);
            }
        }

        public void EndAbilityLoop(params int[] id) {
            animator.SetTrigger(abilityLoopEndAnimationTrigger);

            if (id.Length > 0 && animationTriggers == null) animationTriggers = this.GetComponent<AnimationTriggers>();

            for (int i = 0; i < id.Length; i++)
            {
                animationTriggers.StopParticle(id[i]);
            }
        }
    }
}
