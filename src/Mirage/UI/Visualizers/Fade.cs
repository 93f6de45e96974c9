/*
 * Fades a CanvasGroup as a data visualizer. Create hides it at alpha 0, Display tweens it to 1 and
 * Reset tweens it back to 0, both using the serialized duration and ease; Release does nothing.
 */
using DG.Tweening;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;

namespace Pelsara.Mirage.UI.Visualizers {

	public class Fade : MonoBehaviour, IDataVisualizer {

        [SerializeField] private CanvasGroup transformToAnimate;
		[SerializeField] private float duration;
		[SerializeField] private Ease easeType;

		public void Create () {
			transformToAnimate.alpha = 0f;
		}

		public void Display () {
			transformToAnimate.DOFade(1f,duration).SetEase(easeType);
		}

		public void Release () {
		}

		public void Reset () {
			transformToAnimate.DOFade(0f,duration).SetEase(easeType);
		}
	}
}
