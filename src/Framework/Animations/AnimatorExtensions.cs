using System;
using System.Collections;
using Pelsara.Framework.Routines;
using UnityEngine;

namespace Pelsara.Framework.Animations
{
    /// <summary>
    /// Waits on an animator's states.
    /// </summary>
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Ends once the animator has left the state or played it to its end; a trigger set just
        /// before takes effect on the next frame, so the first frame is always waited.
        /// </summary>
        public static Routine WaitForStateFinish(this Animator animator, string state, Action onFinished = null)
        {
            Routine routine = Routine.Start(WaitForStateFinishRoutine(animator, state));
            if (onFinished != null)
            {
                routine.OnFinishedEvent += onFinished;
            }
            return routine;
        }

        /// <summary>
        /// Ends once the animator is in the state.
        /// </summary>
        public static Routine WaitForStateEnter(this Animator animator, string state)
        {
            return Routine.Start(WaitForStateEnterRoutine(animator, state));
        }

        /// <summary>
        /// Runs the action at once when the animator is ready, else as soon as it is.
        /// </summary>
        public static void OnInitialisation(this Animator animator, Action action)
        {
            if (animator.isInitialized)
            {
                action();
                return;
            }
            Routine.Start(WaitForInitialisation(animator)).OnFinishedEvent += action;
        }

        private static IEnumerator WaitForStateFinishRoutine(Animator animator, string state)
        {
            yield return null;
            while (animator.GetCurrentAnimatorStateInfo(0).IsName(state) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                yield return null;
            }
        }

        private static IEnumerator WaitForStateEnterRoutine(Animator animator, string state)
        {
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(state))
            {
                yield return null;
            }
        }

        private static IEnumerator WaitForInitialisation(Animator animator)
        {
            while (!animator.isInitialized)
            {
                yield return null;
            }
        }
    }
}
