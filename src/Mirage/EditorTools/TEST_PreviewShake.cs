/*
 * Shakes the camera when the configured key is pressed, using the serialized amount on all three
 * axes and the serialized duration.
 */
namespace Pelsara.Mirage.EditorTools
{
	using Camera;

	using Framework.Core.ServiceLocator;

	using UnityEngine;

	public class TEST_PreviewShake : MonoBehaviour
	{
		private ServiceReference<CameraEffects> cameraEffects;

		[SerializeField]
		private KeyCode keyCode;
		[SerializeField]
		private float shakeAmount;
		[SerializeField]
		private float shakeDuration;

		private void Update()
		{
			if (Input.GetKeyDown(this.keyCode))
			{
				this.cameraEffects.Reference.Shake(
					this.shakeDuration,
					Vector3.one * this.shakeAmount,
					15,
					40,
					false,
					true
				);
			}
		}
	}
}
