/*
 * Sets this object's world rotation every frame, including in edit mode, to the fixed Euler
 * angles, so parent rotation never shows on it.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
  [ExecuteInEditMode]
  public class FixedWorldRotation : MonoBehaviour
  {

    [SerializeField] private Vector3 worldRotation;
    private void Update()
    {
      transform.rotation = Quaternion.Euler(worldRotation);
    }
  }
}
