/*
 * On each spawn, moves the scaler to local X = scaleRange.y over scaleTime, then back to
 * scaleRange.x. The return move starts early enough to end at totalTime; with totalTime 2 and
 * scaleTime 0.5 it runs from 1.5 to 2.0 seconds.
 */
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class ManaScaler : MonoBehaviour, IOnSpawn
  {
    [SerializeField] private Transform scaler;
    [SerializeField] private float scaleTime;
    [SerializeField] private float totalTime;

    [SerializeField] private Vector2 scaleRange;

    public void OnSpawn()
    {
      // Resetting the local position first makes every spawn from the pool start from the same
      // place.
      scaler.transform.localPosition = Vector3.zero;

      this.UpScale();

      Routine.WaitForSeconds(totalTime - scaleTime, DownScale);
    }

    private void UpScale()
    {
      scaler.transform.DOLocalMoveX(scaleRange.y, scaleTime);
    }

    private void DownScale()
    {
      scaler.transform.DOLocalMoveX(scaleRange.x, scaleTime);
    }
  }
}
