/*
 * Moves this object's rotation toward a random target that changes every randomizationDelay
 * seconds, with two stages of smoothing. Each frame it publishes the resulting forward vector as
 * the global shader vector _Rotation.
 */
using UnityEngine;
namespace Pelsara.Mirage.Effects
{
	public class UpdateShaderDeviceRotation : MonoBehaviour
	{
		[SerializeField]
		private float randomizationDelay = 2.2f;
		[SerializeField]
		private float smoothing = 0.33f;
		private Quaternion idleRotation = Quaternion.identity;
		private Quaternion smoothRotation = Quaternion.identity;
		private Quaternion randomRotation;
		private float currentTime;
		private void Update()
		{
			Quaternion quaternion = Quaternion.identity;
			currentTime += Time.deltaTime;
			// Resetting to zero instead of subtracting drops any overshoot, so targets change
			// about every randomizationDelay seconds.
			if (currentTime > randomizationDelay)
			{
				currentTime = 0f;
				randomRotation = Random.rotation;
			}
			// The idle rotation follows the random target, and the applied rotation follows the
			// idle one. Each closes deltaTime*smoothing of its gap per frame, for example
			// 0.016*0.33, about 0.5 percent at 60 frames per second.
			idleRotation = Quaternion.Slerp(idleRotation, randomRotation, Time.deltaTime * smoothing);
			smoothRotation = Quaternion.Slerp(smoothRotation, idleRotation, Time.deltaTime * smoothing);
			// Multiplying by identity leaves smoothRotation unchanged.
			base.transform.rotation = quaternion * smoothRotation;
			Shader.SetGlobalVector("_Rotation", base.transform.forward);
		}
	}
}
