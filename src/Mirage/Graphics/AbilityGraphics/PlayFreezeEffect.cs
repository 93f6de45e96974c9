/*
 * Drives a freeze effect's animator in two steps, each reporting completion through a callback.
 * The start step sets a trigger, plays audio, and calls back when the animator state with the same
 * name finishes. The end step sets its trigger and calls back after a fixed time.
 */
using System;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PlayFreezeEffect : MonoBehaviour, IOnDespawn
  {
    /// <summary>
    /// The same string serves as both trigger name and state name, so the animator needs a trigger
    /// and a state with this name.
    /// </summary>
    [SerializeField]
    [AnimatorState]
    private string startTrigger;
    [SerializeField]
    private AudioContext onTriggerAudio;
    [SerializeField]
    private float timeBeforeEndFinish = 0.2f;
    [SerializeField]
    [AnimatorState]
    private string endTrigger;

    [SerializeField]
    private Animator animator;

    public void TriggerStartEffect(Action onFinished)
    {
      animator.SetTrigger(startTrigger);
      animator.WaitForStateFinish(startTrigger, onFinished);

      this.onTriggerAudio.Play(0.0);
    }

    public void TriggerEndEffect(Action onFinished)
    {
      animator.SetTrigger(endTrigger);

      // Completion here is a fixed timer of timeBeforeEndFinish seconds, not the end of the
      // animation.
      Routine.WaitForSeconds(this.timeBeforeEndFinish).OnFinishedEvent += onFinished;
    }

    /// <summary>
    /// Clears both triggers so a pooled instance does not carry a pending trigger into its next
    /// use.
    /// </summary>
    public void OnDespawn()
    {
      animator.ResetTrigger(startTrigger);
      animator.ResetTrigger(endTrigger);
    }
  }
}
