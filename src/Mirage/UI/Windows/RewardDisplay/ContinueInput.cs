/*
 * Forwards pointer clicks and presses on this UI object as plain events. It tracks whether the
 * pointer is over the object and held down, so late press subscribers can still catch a press
 * already in progress.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
	public class ContinueInput : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private bool pointerIsOver;
		private bool pointerIsDown;

		private event Action onClickHandler;

		public event Action onClick
		{
			add => onClickHandler += value;
			remove => onClickHandler -= value;
		}

		private event Action onPointerDownHandler;

		public event Action onPointerDown
		{
			add
			{
				// A handler added while the pointer is already held over the object fires at once,
				// so it does not miss a press that began before it subscribed.
				if (pointerIsDown && pointerIsOver)
					value.Dispatch();

				onPointerDownHandler += value;
			}

			remove => onPointerDownHandler -= value;
		}

		/// <summary>
		/// Called on both enable and disable, so a press from before deactivation never counts as
		/// ongoing.
		/// </summary>
		private void Reset()
		{
			pointerIsOver = false;
			pointerIsDown = false;
		}

		private void OnDisable()
		{
			Reset();
		}

		private void OnEnable()
		{
			Reset();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			onClickHandler.Dispatch();
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			pointerIsDown = true;
			onPointerDownHandler.Dispatch();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			pointerIsDown = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			pointerIsOver = true;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			pointerIsOver = false;
		}
	}
}
