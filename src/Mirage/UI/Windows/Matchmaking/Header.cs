/*
 * Shows a localized header whose text gets trailing dots that cycle while the window is visible.
 * The key is built once at initialization; each show localizes the message and starts a routine
 * that rewrites the label every half second with zero to three dots, and hide stops that routine.
 */
using Pelsara.Framework.Localization.UI;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Matchmaking
{
    public class Header : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
    {
        [SerializeField] private TextMeshProUGUI labelText;
        [SerializeField] private string messageKey;

        /// <summary>
        /// Built from messageKey in OnWindowInitialized, so that call must come before OnWindowShow
        /// localizes it.
        /// </summary>
        private LocalizationKey key;
        private Routine animationRoutine;
        /// <summary>
        /// Number of dots for the next frame; cycles 0, 1, 2, 3, then back to 0.
        /// </summary>
        private int currentIndex;

        private string message = "";

        public void OnWindowInitialized(Window window)
        {
            key = new LocalizationKey(messageKey);
        }

        public void OnWindowShow()
        {
            message = key.Localize();
            // Reset so every show starts from the bare message with no dots.
            currentIndex = 0;
            animationRoutine = Routine.Start(AnimationEnumerator(), this);
        }

        public void OnWindowHide()
        {
            animationRoutine.Stop();
        }

        private IEnumerator AnimationEnumerator()
        {
            while (true)
            {
                // The local copy shadows the field, so dots are added to a fresh string each pass
                // and never pile up on the stored message.
                var message = this.message;
                for (var i = 0; i < currentIndex; i++)
                {
                    message += ".";
                }

                labelText.text = message;
                // Example: with currentIndex 3 the label gets "...", then (3 + 1) % 4 = 0, so the
                // next pass shows the message with no dots.
                currentIndex = (currentIndex + 1) % 4;
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
