/*
 * Points this transform at an end point and stretches its local Z scale to the distance from the
 * start, so a chain model spans the two points.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class ChainScaler : MonoBehaviour
  {
    public void SetStartAndEndPoint(Vector3 startPoint, Vector3 endPoint)
    {
      Vector3 originalScale = transform.localScale;

      // The look target uses the start point's height, so the chain turns only around the vertical
      // axis and stays level.
      transform.LookAt(new Vector3(endPoint.x, startPoint.y, endPoint.z));

      // The distance is measured in full 3D, height included. From (0,0,0) to (3,0,4) the Z scale
      // becomes 5, while X and Y keep their old values.
      float zDistance = Vector3.Distance(startPoint, endPoint);

      transform.localScale = new Vector3(originalScale.x, originalScale.y, zDistance);
    }
  }
}
