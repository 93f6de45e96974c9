/*
 * Shows a modal busy spinner for the life of a promise. Show opens the window, starts the scale-in
 * animation and closes the window when the promise settles, while Update keeps the icon spinning
 * and the back button is ignored.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
    public class StatusWindow : Window, IOnWindowShow, IOnBackButtonPressed
    {
        [SerializeField] private float rotationSpeed = 35f;
        [SerializeField] private Transform refreshIcon;
        [SerializeField] private Transform refreshBackground;
        [SerializeField] private GameObject background;
        /// <summary>
        /// Used only as the extra delay before the scale-in tweens start.
        /// </summary>
        private float timeout;

        /// <summary>
        /// Returns without opening anything, and without watching the promise, when there is no
        /// window service, no focused window or no status window. A rejection always closes the
        /// window; a resolution closes it only when closeOnFinish is true.
        /// </summary>
        public static void Show(IPromise promise, bool showBackground = true, float timeout = 0, bool closeOnFinish = true)
        {
            var windowService = Service<IWindowService>.Instance;
            if (windowService == null || windowService.FocussedWindow == null)
            {
                return;
            }

            var window = windowService.GetWindow<StatusWindow>();
            if (window == null)
            {
                return;
            }

            window.timeout = timeout;
            window.background.gameObject.SetActive(showBackground);
            window.Open();
            promise.Catch((_) => window.Close()).Then(() =>
            {
                if (closeOnFinish)
                {
                    window.Close();
                }
            });
        }

        /// <summary>
        /// Same as the non-generic form, but the window closes on either outcome.
        /// </summary>
        public static void Show<T>(IPromise<T> promise, bool showBackground = true, float timeout = 0)
        {
            var windowService = Service<IWindowService>.Instance;
            if (windowService == null || windowService.FocussedWindow == null)
            {
                return;
            }

            var window = windowService.GetWindow<StatusWindow>();
            if (window == null)
            {
                return;
            }

            window.timeout = timeout;
            window.background.gameObject.SetActive(showBackground);
            window.Open();
            promise.Catch((_) => window.Close()).Then((arg) => window.Close());
        }

        public static void Hide()
        {
            Service<IWindowService>.Instance.GetWindow<StatusWindow>().Close();
        }

        public void OnWindowShow()
        {
            // DOKill(true) completes any tweens still running from an earlier show so they do not
            // stack.
            refreshIcon.DOKill(true);
            refreshBackground.DOKill(true);
            // From() animates from zero scale up to the current scale, and the icon starts 0.1 s
            // after the background.
            refreshIcon.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCirc).From().SetDelay(this.timeout + 0.1f);
            refreshBackground.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCirc).From().SetDelay(this.timeout);
        }

        private void Update()
        {
            // At the default 35 degrees per second, one full turn takes about 10.3 seconds.
            refreshIcon.Rotate(0, 0, Time.deltaTime * rotationSpeed);
        }

        public void OnBackButtonPressed()
        {
            //do nothing, not closeable
        }
    }
}
