/*
 * Plays a card pack's show, open, content and close animations through animator parameters, and
 * tracks whether the pack is shown and opened. ShowEnumerator unhides the pack and completes on
 * entering the waiting state. OpenEnumerator completes when the open state finishes.
 * CloseAndHideEnumerator waits for the exit state and then calls Restart, which resets the
 * animator bools and both flags.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	[RequireComponent(typeof(Animator))]
	public class CardPackAnimatorController : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private PackType packType;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string openParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string hiddenParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Int)]
		private string contextParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string showTrigger;

		[SerializeField]
		[AnimatorState]
		private string displayedAndWaitToBeOpenState;

		[SerializeField]
		[AnimatorState]
		private string openState;

		[SerializeField]
		[AnimatorState]
		private string rewardState;

		[SerializeField]
		[AnimatorState]
		private string exitState;

		[SerializeField]
		[AnimatorState]
		private string initState;

		[SerializeField]
		private AudioGroup openSound;

		[SerializeField]
		private Transform rewardRoot;

		[SerializeField]
		private float raritySoundDelay;

		private bool isOpened;

		private bool isShown;

		private ServiceReference<IWindowService> windowService;

		public PackType PackType => packType;
		public Animator Animator => animator;
		public Transform RewardRoot => rewardRoot;
		public float RaritySoundDelay => raritySoundDelay;
		public bool IsOpened => isOpened;
		public bool IsShown => isShown;
		/// <summary>
		/// True only when neither flag is set, as after Restart or a finished close.
		/// </summary>
		public bool IsClosedAndHidden => !IsOpened && !isShown;

		public void OnWindowInitialized(Window window)
		{
			// Replaces the serialized animator with the one on this object, which RequireComponent
			// guarantees.
			animator = GetComponent<Animator>();
		}

		public void SetContext(RewardContext context)
		{
			animator.SetInteger(contextParameter, (int)context);
		}

		public void Restart()
		{
			animator.SetBool(hiddenParameter, true);
			animator.SetBool(openParameter, false);
			isOpened = false;
			isShown = false;
		}

		public IEnumerator ShowEnumerator()
		{
			animator.SetBool(hiddenParameter, false);

			// Portrait gives 0 on the animator's Orientation float, and any other orientation
			// gives 1.
			if (windowService.Reference.GetOrientationID() == OrientationID.Portrait)
			{
				animator.SetFloat("Orientation", 0);
			}
			else
			{
				animator.SetFloat("Orientation", 1);
			}

			// Waits for entry into the waiting state, not for its end, so isShown becomes true as
			// that state begins.
			yield return animator.WaitForStateEnter(displayedAndWaitToBeOpenState);
			isShown = true;
		} // End of method.

		public IEnumerator OpenEnumerator()
		{
			PlayOpenSound();
			animator.SetBool(openParameter, true);
			yield return animator.WaitForStateFinish(openState);
			// Set only after the open state finishes, so IsOpened stays false while the opening
			// plays.
			isOpened = true;
		} // End of method.

		public IEnumerator CloseAndHideEnumerator()
		{
			animator.SetBool(openParameter, false);
			animator.SetBool(hiddenParameter, true);
			yield return animator.WaitForStateFinish(exitState);
			Restart();
		} // End of method.

		public IEnumerator ShowContent()
		{
			animator.SetTrigger(showTrigger);
			yield return animator.WaitForStateFinish(rewardState);
		} // End of method.

		public void PlayOpenSound()
		{
			if (openSound != null) { openSound.PlayRandom(); }
		} // End of method.
	} // End of class.
} // End of namespace.
