/*
 * Shows a gameplay message in upper case. The message slides in from the left and stays until the
 * player presses Fire1 or four seconds pass, then slides out to the right. On window
 * initialization the component registers itself as a service and hides itself. Show builds a
 * DOTween sequence whose midpoint callback starts a polling routine. The routine and the
 * sequence's final callback share the inputReceived flag: either the button or the timeout sets
 * it, and the routine then swaps the sequence for the exit animation.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class GameplayMessageService : MonoBehaviour, IOnWindowInitialized
    {
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private Text text;
        [SerializeField]
        private Image backGround;
        [SerializeField]
        private AudioContext warningAudio;

        private Sequence sequence;
        private Routine routine;
        private bool inputReceived;
        private ServiceReference<ILocalizationService> localizationService;

        public void OnWindowInitialized(Window window)
        {
            Service<GameplayMessageService>.Register(this, true);
            canvasGroup.alpha = 0f;
        }

        public void Show(string text, bool localize = true)
        {
            // A new message is dropped, not queued, while the in, hold or out animation is still
            // playing.
            if (sequence != null && sequence.IsPlaying())
                return;

            if (localize)
                text = localizationService.Reference.GetString(text);

            warningAudio.Play(0);

            sequence = DOTween.Sequence();
            // The text is reset to x = -200 on every call so it always slides in from the left;
            // the exit moves it on to +200.
            var pos = this.text.transform.localPosition;
            pos.x = -200f;
            this.text.transform.localPosition = pos;

            sequence.AppendCallback(() =>
            {
                this.text.text = text.ToUpper();
            });

            // UI animation in
            sequence.Append(canvasGroup.DOFade(1f, 0.2f));
            sequence.Join(this.text.transform.DOLocalMoveX(0f, 0.4f));


            sequence.AppendCallback(() =>
            {
                // When it has been animated to middle - we must keep it on screen until user does something
                Routine.Start(WaitForInput(delegate
                {
                    // UI animate out
                    sequence.Kill();
                    // Stops whatever remains of the hold sequence before the exit sequence takes
                    // its place in the shared field.
                    sequence = DOTween.Sequence();
                    sequence.Append(this.text.transform.DOLocalMoveX(200, 0.4f));
                    sequence.Join(canvasGroup.DOFade(0f, 0.2f));
                    sequence.Play();
                }));
            });

            // Show to user - at least for the given time
            sequence.AppendInterval(4f);

            // Dismiss automatically after the display time
            sequence.AppendCallback(delegate
            {
                // Timeout path: this ends the WaitForInput loop on its next frame, which then runs
                // the exit animation.
                inputReceived = true;
            });

            sequence.Play();
        }

        private IEnumerator WaitForInput(System.Action callback)
        {
            inputReceived = false;
            while (!inputReceived)
            {
                inputReceived = Input.GetButton("Fire1");
                yield return null;
            }
            callback.Dispatch();
        }
    }
}
