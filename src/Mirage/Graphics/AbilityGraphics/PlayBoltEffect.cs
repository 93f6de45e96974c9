/*
 * Moves a pooled bolt effect toward a target inside a coroutine. It waits for the delay, fires the
 * start trigger, moves along the chosen path type, then fires the end trigger. After that it
 * starts the despawn routine without waiting for it.
 */
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Tasks;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PlayBoltEffect : PlayAbilityEffect
  {
    public enum PathTypes
    { 
      BoardToBoardStraight,
      BoardToBoardCurved,
      /// <summary>
      /// The two interface path types do no movement, so the end trigger fires right after the
      /// start trigger.
      /// </summary>
      BoardToInterfaceStraight,
      InterfaceToBoardStraight
    }

    public PathTypes pathTypes;
    [SerializeField] private Ease pathEase = Ease.InExpo;

    public IEnumerator TriggerStartEffectRoutine(
      Vector3 startPosition, 
      Vector3 targetPosition, 
      float delay = 0.3f, 
      float duration = 0.5f,
      float height = 2f)
    {
      yield return new WaitForSeconds(delay);

      this.PlayStartTrigger();

      switch(pathTypes)
      {
        case PathTypes.BoardToBoardStraight:
          yield return BoardToBoardStraigth(targetPosition, duration);
          break;

        case PathTypes.BoardToBoardCurved:
          // Height is an absolute world Y, not an offset above the start, because DOMoveY takes a
          // target coordinate.
          yield return BoardToBoardCurved(targetPosition, duration, height);
          break;

        case PathTypes.BoardToInterfaceStraight:
          break;

        case PathTypes.InterfaceToBoardStraight:
          break;
      }

      this.PlayEndTrigger();

      Routine.Start(WaitForDespawn());
    }

    private IEnumerator BoardToBoardStraigth(Vector3 targetPosition, float duration)
    {
      Sequence PathSequence = DOTween.Sequence();
      PathSequence.Append(
        transform.DOMove(targetPosition, duration)
      ).SetEase(pathEase);

      PathSequence.Play();

      yield return PathSequence.WaitForCompletion();
    }

    /// <summary>
    /// The vertical move runs in two halves, up to height and then down to the target's Y, while X
    /// and Z tweens are inserted at time 0 and span the whole duration. With duration 0.5 the bolt
    /// peaks at 0.25 seconds and lands at 0.5.
    /// </summary>
    private IEnumerator BoardToBoardCurved(Vector3 targetPosition, float duration, float height)
    {
      Sequence PathSequence = DOTween.Sequence();
      PathSequence.Append(
        transform.DOMoveY(height, duration * 0.5f)
      ).SetEase(Ease.OutCubic);

      PathSequence.Append(
        transform.DOMoveY(targetPosition.y, duration * 0.5f)
      ).SetEase(Ease.InCubic);

      PathSequence.Insert(
        0f, 
        transform.DOMoveX(targetPosition.x, duration)
      ).SetEase(pathEase);

      PathSequence.Insert(
        0f, 
        transform.DOMoveZ(targetPosition.z, duration)
      ).SetEase(pathEase);

      PathSequence.Play();

      yield return PathSequence.WaitForCompletion();
    }
  }
}
