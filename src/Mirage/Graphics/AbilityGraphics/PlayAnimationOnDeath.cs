/*
 * Plays an animator trigger a set delay after the parent hero's strength reaches zero. On spawn it
 * waits until the end of the frame, then finds HeroVisuals on its parent and subscribes to
 * strength changes. On despawn it unsubscribes. The Animator is cached once, when the object is
 * pooled.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PlayAnimationOnDeath : MonoBehaviour, IOnSpawn, IOnPool, IOnDespawn
  {
    [SerializeField]
    [AnimatorParameter( AnimatorControllerParameterType.Trigger) ]
    private string   spawnAnimationTrigger = "Ability";
    [SerializeField] 
    [AnimatorState]
    private string   abilityState = "Ability";
    [SerializeField]
    private float    spawnAnimationDelay = 0.5f;

    private Animator animator;

    private HeroVisuals heroVisuals;

    public void OnPool()
    {
      animator = GetComponent<Animator>();
    }

    public void OnSpawn()
    {
      Routine.Start(WaitForFrame());
    }

    private IEnumerator WaitForFrame()
    {
      // Looking up the parent at the end of the frame lets it find a parent that is set after
      // spawning in the same frame.
      yield return new WaitForEndOfFrame();
      heroVisuals = transform.parent.GetComponent<HeroVisuals>();
      heroVisuals.OnStrenghtChanged += OnStrengthChanged;
    }

    private void OnStrengthChanged()
    {
      if(heroVisuals.Item.Strength == 0)
      {
        // Each change that leaves strength at 0 schedules its own delayed call; PlayAnimation
        // skips the trigger when the state is already playing.
        Routine.WaitForSeconds(spawnAnimationDelay, PlayAnimation);
      }
    }

    private void PlayAnimation()
    {
      // Checks only layer 0. If it is already in the ability state, the trigger is not set again,
      // so the animation does not restart.
      if(!animator.GetCurrentAnimatorStateInfo(0).IsName(abilityState))
      {
        animator.SetTrigger(spawnAnimationTrigger);
      }
    }

    public void OnDespawn()
    {
      heroVisuals.OnStrenghtChanged -= OnStrengthChanged;
    }
  }
}
