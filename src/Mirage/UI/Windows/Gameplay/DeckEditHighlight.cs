/*
 * Fades a highlight canvas group in and out with DOTween, guarded by an active flag so repeated
 * Enable or Disable calls do nothing. Each change kills the running fade before starting a new
 * one. The object is deactivated only after a fade-out completes. Showing the window resets it to
 * hidden at once.
 */
using DG.Tweening;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class DeckEditHighlight : MonoBehaviour, 
        IOnWindowShow
    {
        [SerializeField] private float fadeDuration = 0.2f;
        [SerializeField] private CanvasGroup canvasGroup = default;

        private bool active;
        private Tweener fadeTween;

        public void OnWindowShow()
        {
            active = false;
            canvasGroup.gameObject.SetActive(false);
            canvasGroup.alpha = 0f;
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }
        }

        public void Enable()
        {
            if (active)
                return;

            active = true;
            // Killing the previous fade stops a pending fade-out from deactivating the object
            // after this fade-in starts.
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            canvasGroup.gameObject.SetActive(true);
            fadeTween = canvasGroup.DOFade(1f, fadeDuration);
        }

        public void Disable()
        {
            if (!active)
                return;

            active = false;
            if (fadeTween != null)
            {
                fadeTween.Kill();
                fadeTween = null;
            }

            // Deactivation waits for the fade to finish; a later Enable kills this tween first, so
            // its completion callback does not run.
            fadeTween = canvasGroup.DOFade(0f, fadeDuration).OnComplete(() =>
            {
                canvasGroup.gameObject.SetActive(false);
            });
        }
    }
}
