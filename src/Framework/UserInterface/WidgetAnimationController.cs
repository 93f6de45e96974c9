using System;
using DG.Tweening;
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// A window's show and hide animation: fades the window's CanvasGroup in or out and calls back
	/// when the fade ends. With WaitForCompletion the window waits for the callback before it
	/// counts as shown or hidden.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class WidgetAnimationController : MonoBehaviour
	{
		[SerializeField] private bool waitForCompletion = true;
		[SerializeField] private float duration = 0.2f;

		public bool WaitForCompletion
		{
			get
			{
				return waitForCompletion;
			}
		}

		public void Show(Action callback)
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.DOKill();
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1f, duration).OnComplete(() => callback());
		}

		public void Hide(bool instant, Action callback)
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.DOKill();
			if (instant)
			{
				canvasGroup.alpha = 0f;
				callback();
				return;
			}

			canvasGroup.DOFade(0f, duration).OnComplete(() => callback());
		}
	}
}
