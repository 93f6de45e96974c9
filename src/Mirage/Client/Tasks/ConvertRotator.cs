/*
 * Temporarily reparents a set of transforms under rootObject so they follow its animated rotation,
 * then puts them back. SetParentForRotationAnimation records each original parent, reparents, and
 * waits for the animator to finish waitForState. It then restores the parents through
 * RestoreParents, and CleanUp clears all three lists at the end of the frame and fires
 * triggerOnFinish. While the component is enabled, Update notifies every collected
 * IOnRotationChanged once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Routines;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class ConvertRotator : MonoBehaviour
	{
		[SerializeField]
		private Transform rootObject;
		[SerializeField, AnimatorState]
		private string waitForState;
		[SerializeField, AnimatorParameter]
		private string triggerOnFinish;
		[SerializeField]
		private Animator animator;

		private List<Transform> transformList;
		private List<Transform> savedParentList = new List<Transform>();
		private List<IOnRotationChanged> rotationListeners = new List<IOnRotationChanged>();

		/// <summary>
		/// savedParentList is matched to transformList by index in RestoreParents, so parents must
		/// be recorded in the same order as the transforms.
		/// </summary>
		public IEnumerator SetParentForRotationAnimation(List<Transform> transformList)
		{
			Promise promise = new Promise();
			this.transformList = transformList;

			for (int i = 0; i < transformList.Count; ++i)
			{
				savedParentList.Add(transformList[i].parent);
				transformList[i].parent = rootObject;
				rotationListeners.AddRange(rootObject.GetComponentsInChildren<IOnRotationChanged>());
			}

			yield return animator.WaitForStateFinish(waitForState);
			
			yield return Routine.Start(RestoreParents());

			enabled = true;
		}

		void Update()
		{
			for (int i = 0; i < rotationListeners.Count; ++i)
			{
				rotationListeners[i].OnRotationChanged();
			}
		}

		private IEnumerator RestoreParents()
		{
			for (int i = 0; i < transformList.Count; ++i)
			{
				// Parents are restored before the component is disabled, so the listeners stop
				// receiving rotation updates once the transforms are back in place.
				transformList[i].parent = savedParentList[i];
			}
			enabled = false;
			yield return Routine.Start(CleanUp());
		}

		private IEnumerator CleanUp()
		{
			// Clearing waits until the end of the frame, after the parents are restored, and only
			// then is the finish trigger set on the animator.
			yield return new WaitForEndOfFrame();

			transformList.Clear();
			savedParentList.Clear();
			rotationListeners.Clear();

			animator.SetTrigger(triggerOnFinish);
		}
	}
}
