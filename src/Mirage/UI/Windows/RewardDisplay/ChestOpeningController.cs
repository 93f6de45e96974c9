/*
 * Animates a reward chest through its show, open, background, currency-emission, content and close
 * stages. It does this by setting animator parameters and waiting on the matching states, and it
 * tracks shown and opened flags that Restart clears. EmitCurrency can also place a temporary
 * effect under the pivot. GotoBackground leaves its bool set until RestoreState sets the emit and
 * background parameters back to false.
 */
using System.Collections;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	[RequireComponent(typeof(Animator))]
	public class ChestOpeningController : MonoBehaviour, IOnWindowInitialized
	{
		/// <summary>
		/// Extra seconds EmitCurrency waits after the emit state, only when an effect prefab was
		/// given.
		/// </summary>
		[SerializeField]
		private float emitCurrencyEffectDuration = 1.6f;

		// Serialized fields.
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Transform pivot;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string openParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string hiddenParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Trigger)]
		private string emitCurrencyParameter;

		[SerializeField]
		[AnimatorParameter(AnimatorControllerParameterType.Bool)]
		private string backgroundParamater;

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
		private string exitState;

		[SerializeField]
		[AnimatorState]
		private string initState;
		
		[SerializeField]
		[AnimatorState]
		private string emitState;

		[SerializeField]
		[AnimatorState]
		private string rewardState;

		[SerializeField]
		[AnimatorState]
		private string backgroundState;

		[SerializeField]
		private AudioGroup openSound;

		[SerializeField]
		private Transform rewardRoot;

		private bool isOpened;

		private bool isShown;

		[SerializeField]
		private string leagueId;

		[SerializeField]
		private float showCardSoundDelay;

		private ServiceReference<IWindowService> windowService;

		public Animator Animator => animator;
		public Transform RewardRoot => rewardRoot;
		public bool IsOpened => isOpened;
		public bool IsShown => isShown;
		public bool IsClosedAndHidden => !IsOpened && !isShown;
		public string LeagueId => leagueId;
		public float RaritySoundDelay => showCardSoundDelay;

		public void OnWindowInitialized(Window window)
		{
			// Replaces the serialized animator with the one on this object, which RequireComponent
			// guarantees.
			animator = GetComponent<Animator>();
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

			if (windowService.Reference.GetOrientationID() == OrientationID.Portrait)
			{
				animator.SetFloat("Orientation", 0);
			}
			else
			{
				animator.SetFloat("Orientation", 1);
			}

			// Unlike the pack controller, this waits for the waiting state to finish before
			// setting isShown.
			yield return animator.WaitForStateFinish(displayedAndWaitToBeOpenState);
			isShown = true;
		} // End of method.

		public IEnumerator OpenEnumerator()
		{
			PlayOpenSound();
			animator.SetBool(openParameter, true);
			yield return animator.WaitForStateFinish(openState);
			// IsOpened turns true only after the open state finishes.
			isOpened = true;
		} // End of method.

		public IEnumerator GotoBackground()
		{
			animator.SetBool(backgroundParamater, true);
			// Completes on entering the background state; the bool stays true until RestoreState.
			yield return animator.WaitForStateEnter(backgroundState);
		}

		public IEnumerator EmitCurrency(GameObject effectPrefab = null)
		{
			// Start off by instancing the particle effect, then enqueue
			// it to be removed by time.
			var particleEffect = default(GameObject);

			if (effectPrefab != null)
			{
				particleEffect = Instantiate(effectPrefab);
				particleEffect.transform.SetParent(pivot);
				particleEffect.transform.localPosition = Vector3.zero;
				particleEffect.transform.localRotation = Quaternion.identity;

				// Destroys the instance through the routine's finish event one second later,
				// independently of this coroutine, so with the 1.6-second default it is gone
				// before the wait below ends.
				var routine = Routine.WaitForSeconds(1);
				routine.OnFinishedEvent += () => Destroy(particleEffect);
			}

			// Emit currency itself.
			animator.SetTrigger(emitCurrencyParameter);
			// Waits for the emit state to finish whether or not an effect was given.
			yield return animator.WaitForStateFinish(emitState);

			// Wait for effects to finish.
			if (effectPrefab != null)
			{
				yield return new WaitForSeconds(emitCurrencyEffectDuration);
			}
		}

		public void RestoreState()
		{
			// Sets both parameters back to false so a later GotoBackground or emission starts from
			// a cleared state.
			animator.SetBool(emitCurrencyParameter, false);
			animator.SetBool(backgroundParamater, false);
		}

		public IEnumerator CloseAndHideEnumerator()
		{
			animator.SetBool(openParameter, false);
			animator.SetBool(hiddenParameter, true);
			yield return animator.WaitForStateFinish(exitState);
			// After the exit state finishes, Restart returns the hidden and open bools and both
			// flags to their initial values.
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
