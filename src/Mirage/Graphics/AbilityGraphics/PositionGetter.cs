/*
 * Gives other components read-only access to a Transform assigned in the inspector.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  public class PositionGetter : MonoBehaviour
  {
    [SerializeField]
    private Transform exposedPosition;

    public Transform ExposedPosition
    {
      get
      {
        return exposedPosition;
      }
    }
  }
}
