/*
 * Randomizes an animator's playback speed: it eases from the current speed to a random fast speed,
 * then to a random idle speed near the base, each over half a second in a routine.
 */
namespace Pelsara.Mirage.EditorTools
{
	using Framework.Routines;

	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

	public class PlayAnimationAtRandomTime : StateMachineBehaviour
	{
		[SerializeField]
		private float         fastOffset  = 0.5f;
		[SerializeField]
		private float idleOffset  = 0.1f;

		private float defaultSpeed = -1f;

		private void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
		{
			// -1 marks the base as unset, so the first state's speed becomes the base for all
			// later calls.
			if (this.defaultSpeed == -1)
			{
				this.defaultSpeed = animatorStateInfo.speed;
			}

			// With a base of 1 and fastOffset 0.5, fastSpeed lands between 0.5 and 1.5.
			float fastSpeed = this.defaultSpeed * (1 + Random.Range( -this.fastOffset, this.fastOffset));
			float idleSpeed = this.defaultSpeed * (1 + Random.Range( -this.idleOffset, this.idleOffset));

			Routine.Start(this.LerpSpeed(animator, fastSpeed, idleSpeed));
		}

		private IEnumerator LerpSpeed(Animator animator, float fastSpeed, float idleSpeed)
		{
			float time = 0;
			float duration = 0.5f;

			float currentSpeed = animator.speed;

			while (time < duration)
			{
				animator.speed = Mathf.Lerp(currentSpeed, fastSpeed, time / duration);

				yield return null; // Wait for the next frame
				// Time advances after the yield, so the first frame of each phase uses t = 0.
				time += Time.deltaTime; // Update time with the time that has passed
			}

			time = 0;

			while (time < duration)
			{
				animator.speed = Mathf.Lerp(fastSpeed, idleSpeed, time / duration);

				yield return null; // Wait for the next frame
				time += Time.deltaTime; // Update time with the time that has passed
			}

			// Sets the exact target because the loop stops before t reaches 1.
			animator.speed = idleSpeed;
		}
	}
}
