/*
 * Fires the configured animator triggers that start and hide the end screen animation: Show sets
 * playParameter and Hide sets hideParameter.
 */
using Pelsara.Framework.Animations;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class EndScreenAnimatorController : MonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		[SerializeField]
		[AnimatorParameter(new[] { AnimatorControllerParameterType.Trigger })]
		private string playParameter;

		[SerializeField]
		[AnimatorParameter(new[] { AnimatorControllerParameterType.Trigger })]
		private string hideParameter;

		public void Show()
		{
			animator.SetTrigger(playParameter);
		}

		public void Hide()
		{
			animator.SetTrigger(hideParameter);
		}
	}
}
