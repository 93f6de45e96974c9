/*
 * Grows a two-point line from one point to another over a duration, inside a coroutine that ends
 * when the tween completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PlayLinkedLine : MonoBehaviour
  {
    [SerializeField]
    private LineRenderer lineRenderer;
    [SerializeField]
    private ParticleSystem targetParticle;

    public IEnumerator ShowLink(Vector3 from, Vector3 to, float duration)
    {
      Sequence sequence = DOTween.Sequence();

      // Both points start at from, so the line begins with zero length; the renderer needs at
      // least two positions.
      this.lineRenderer.SetPosition(0, from);
      this.lineRenderer.SetPosition(1, from);

      float t = 0.0f;

      // Tweens t from 0 to 1 and puts the end point at the lerp between from and to; at t = 0.5 it
      // sits at the midpoint.
      sequence.Append(DOTween.To(() => t, x => {t = x; this.lineRenderer.SetPosition(1, Vector3.Lerp(from, to, t));}, 1.0f, duration)).SetEase(Ease.InOutSine);

      sequence.Play();

      yield return sequence.WaitForCompletion();
    }
  }
}
