using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using DG.Tweening;
using Pelsara.Pooling;
using Pelsara.Framework.Routines;
using System.Collections;
using Pelsara.Mirage.Client.Tasks;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics
{
    /// <summary>
    /// An instance of a building which can be spawned and destroyed.
    /// </summary>
    public class BuildingVisualsInstance : MonoBehaviour
    {
        /// <summary>
        /// Building spawn animation
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string spawnAnimationTrigger = "Spawn";

        /// <summary>
        /// Time to wait before continuing spawn animation
        /// </summary>
        [SerializeField]
        [AnimatorState]
        private string spawnWaitState = "Building_Spawn";

        /// <summary>
        /// Idle animation
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string idleAnimationTrigger = "Idle";

        /// <summary>
        /// Attack animation - when receiving damage
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string hitAnimationTrigger = "Hit";

        /// <summary>
        /// Ability animation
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
        /// Building destroy animation
        /// </summary>
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string destroyAnimationTrigger = "Destroy";

        /// <summary>
        /// Time to wait for destroy animation to finish
        /// </summary>
        [SerializeField]
        [AnimatorState]
        private string destroyWaitState = "Building_Destoy";
        
        /// <summary>
        /// Local animator
        /// </summary>
        private Animator animator;

        [SerializeField] // Audio
        private AudioContext spawnAudio;
        [SerializeField] // Audio
        private AudioContext damageAudio;
        [SerializeField] // Audio
        private AudioContext destroyAudio;

        [SerializeField]
        private Transform aimPart;
        [SerializeField]
        private AimDirection aimDirection;

        /// <summary>
        /// Default Rotation
        /// </summary>
        private Quaternion defaultRotation;

        /// <summary>
        /// Chooses how RotateAimPart orients the part: straight along the look rotation, or at 90
        /// degrees to it.
        /// </summary>
        private enum AimDirection {
            forward,
            leftAndRight
        }

        public string AbilityAnimationTrigger
        {
            get
            {
                return abilityAnimationTrigger;
            }
        }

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
            // The spawn effect and trigger go to OnInitialisation as a callback, while the sound
            // below plays at once.
            animator.OnInitialisation(() =>
            {
                /*
                 * Spawn
                */
                SpawnEffect(VisualEffectsPoolDataItem.GenericBuildingSpawn);
                animator.SetTrigger(spawnAnimationTrigger);
            });

            // Play spawn sound
            if (spawnAudio != null)
            {
                spawnAudio.Play();
            }

            // Wait for spawn animation to finish
            return animator.WaitForStateFinish(spawnWaitState);
        }

        /// <summary>
        /// Triggers attack animation for given time
        /// </summary>
        /// <param name="time"></param>
        public void AttackForDuration(float time)
        {
            AttackStart();

            // The stop is not cancelled by a later call, so overlapping calls each set Idle when
            // their own time runs out.
            Routine.WaitForSeconds(time, AttackStop);
        }

        public void AttackStart() {
            if (damageAudio != null)
            {
                damageAudio.Play();
            }

            animator.SetTrigger(hitAnimationTrigger);
        }

        public void AttackStop() {
            animator.SetTrigger(idleAnimationTrigger);
        }

        /// <summary>
        /// Destroys this pawn
        /// </summary>
        public Routine Destroy(string destroyAnimationTriggerOverride = null)
        {
            // Play destroy animation
            animator.SetTrigger(destroyAnimationTriggerOverride ?? destroyAnimationTrigger);

            // Play destroy sound
            if (destroyAudio != null)
            {
                destroyAudio.Play();
            }

            // Wait for destroy animation to finish
            return animator.WaitForStateFinish(destroyAnimationTriggerOverride ?? destroyWaitState, Despawn);
        }

        /// <summary>
        /// Despawns the pawn
        /// </summary>
        private void Despawn()
        {
            SimplePool.Despawn(gameObject);
        }

        /// <summary>
        /// Starts the ability animation
        /// </summary>
        public Routine TriggerAbilityAnimation()
        {
            // Start animation
            animator.SetTrigger(abilityAnimationTrigger);

            // Wait for ability animation to finish, return the wait routine
            return animator.WaitForStateFinish(abilityWaitState);
        }

        public IEnumerator RotateAimPart(Vector3 target) {
            if (aimPart == null) yield break;

            // Flatten the target to the aim part's height so the rotation stays about the vertical
            // axis only.
            target = new Vector3(target.x, aimPart.position.y, target.z);

            // The look rotation points from the target back toward the aim part, so the part's
            // forward axis ends up facing away from the target.
            Quaternion lookRotation = Quaternion.LookRotation(aimPart.position - target, Vector3.up);
            Quaternion currentRotation = aimPart.rotation;
            // The reset pose is overwritten on every aim with the rotation held just before it, so
            // ResetAimPart returns to the pose before the latest aim, not to the original pose.
            defaultRotation = currentRotation;

            // For side-facing parts, turn 90 degrees either way from the look rotation and pick
            // the side nearer the current rotation. For example, 30 degrees from the left pose and
            // 150 from the right pose picks left, so the part turns as little as possible.
            if (aimDirection == AimDirection.leftAndRight) {
                Quaternion leftRotation = Quaternion.AngleAxis(-90, Vector3.up) * lookRotation;
                Quaternion rightRotation = Quaternion.AngleAxis(90, Vector3.up) * lookRotation;

                float angleToLeft = Quaternion.Angle(leftRotation, currentRotation);
                float angleToRight = Quaternion.Angle(rightRotation, currentRotation);

                lookRotation = angleToLeft < angleToRight ? leftRotation : rightRotation; 
            }

            float angle = Quaternion.Angle(aimPart.rotation, lookRotation);

            // Skip the tween when the part already faces the target, so the coroutine ends at
            // once.
            if (angle == 0 || angle == 360) yield break;

            float t = 0;

            // The tween drives t from 0 to 1 over 0.5 s, and each step slerps from the start
            // rotation captured above.
            Tween rotationTween = DOTween.To(()=> t, x=> {
                t = x;
                aimPart.rotation = Quaternion.Slerp(currentRotation, lookRotation, t);
            }, 1, .5f)
            .SetEase(Ease.InOutSine);

            yield return rotationTween.WaitForCompletion();
        }

        public IEnumerator ResetAimPart() {
            if (aimPart == null) yield break;

            Quaternion currentRotation = aimPart.rotation;

            float angle = Quaternion.Angle(aimPart.rotation, defaultRotation);

            if (angle == 0 || angle == 360) yield break;

            float t = 0;

            Tween rotationTween = DOTween.To(()=> t, x=> {
                t = x;
                aimPart.rotation = Quaternion.Slerp(currentRotation, defaultRotation, t);
            }, 1, .5f)
            .SetEase(Ease.InOutSine);

            yield return rotationTween.WaitForCompletion();
        }

        protected void SpawnEffect(VisualEffectsPoolDataItem effect)
        {
           // The pooled effect must carry a PlayAbilityEffect component, or GetComponent returns
           // null and the call throws.
           Routine.Start(SimplePool.SpawnType(effect, transform.position, Quaternion.identity)
               .GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());
        }
    }
}
