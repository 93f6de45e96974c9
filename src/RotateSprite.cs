/*
 * Spins the object around its local Z axis at rotationSpeed degrees per second.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour
{
    [SerializeField]
    private float rotationSpeed = 100;

    private void Update()
    {
        transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
    }
}
