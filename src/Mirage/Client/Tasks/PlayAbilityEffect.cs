/*
 * A pooled visual effect. TriggerStartEffectRoutine waits, then plays audio, an optional camera
 * shake, the start animator trigger and the particle system. It then waits again, fires the end
 * trigger, and despawns the object to SimplePool after waitForDespawnTime. OnPool takes the
 * Animator from the same object when none is assigned, and OnDespawn resets both triggers so a
 * reused instance does not begin with a pending trigger.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Pooling;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class PlayAbilityEffect : MonoBehaviour, IOnPool, IOnDespawn {
        private ServiceReference<CameraEffects> cameraEffects = new ServiceReference<CameraEffects>();

        [SerializeField] [AnimatorParameter] private string startTrigger;
        [SerializeField] [AnimatorParameter] private string endTrigger;
        [SerializeField] private float waitForDespawnTime = 0.1f;

        [SerializeField] protected ParticleSystem particle;
        [SerializeField] protected Animator animator;
        [SerializeField] private AudioContext onTriggerAudio;
        [SerializeField] private AudioGroup onTriggerAudioGroup;
        [SerializeField] private float shakeAmount;
        [SerializeField] private float shakeDuration;
        [SerializeField] private bool shakeOnSpawn;

        /// <summary>
        /// With the defaults, the start fires at 0.3 s, the end at 0.8 s, and the despawn at about
        /// 0.9 s given waitForDespawnTime 0.1. A delay of zero or less skips the first wait. The
        /// despawn wait runs as its own routine through Routine.Start.
        /// </summary>
        public IEnumerator TriggerStartEffectRoutine(float delay = 0.3f, float duration = 0.5f) {
            if (delay > 0) {
                yield return new WaitForSeconds(delay);
            }

            PlayStartTrigger();
            yield return new WaitForSeconds(duration);
            PlayEndTrigger();
            Routine.Start(WaitForDespawn());
        }

        protected void PlayStartTrigger() {
            if (onTriggerAudio != null) {
                onTriggerAudio.Play();
            }

            if (onTriggerAudioGroup != null) {
                onTriggerAudioGroup.PlayRandom();
            }

            if (shakeOnSpawn) {
                StartShakeAnimationParameter();
            }

            if (animator != null) {
                animator.SetTrigger(startTrigger);
            }

            if (particle != null) {
                particle.Play();
            }
        }

        protected void PlayEndTrigger() {
            // An empty endTrigger means the effect has no end animation.
            if (endTrigger == "") { return; }
            if (animator != null) {
                animator.SetTrigger(endTrigger);
            }
        }

        public void OnPool() {
            if (animator == null) {
                animator = GetComponent<Animator>();
            }
        }

        public void OnDespawn() {
            if (animator == null) { return; }
            // ResetTrigger is skipped while the Animator is not initialized.
            if (!animator.isInitialized) { return; }
            if (startTrigger != "") {
                animator.ResetTrigger(startTrigger);
            }
            if (endTrigger != "") {
                animator.ResetTrigger(endTrigger);
            }
        }

        protected IEnumerator WaitForDespawn() {
            yield return new WaitForSeconds(waitForDespawnTime);
            SimplePool.Despawn(gameObject);
        }

        public void StartShakeAnimationParameter() {
            // Every axis gets the same amplitude; for example, shakeAmount 0.2 gives (0.2, 0.2,
            // 0.2) for shakeDuration seconds.
            cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount);
        }
    }
}
