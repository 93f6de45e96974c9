/*
 * Runs a window tutorial as a sequence of canvas-group steps. Each StartTutorial call fades out
 * the current step and fades in the next; half a second later, a tap-to-continue handler logs the
 * step to analytics and calls StartTutorial again. Running past the last step, or reaching a null
 * step, ends the tutorial. Ending stores a PlayerPrefs flag, which makes IsAvailable false and
 * makes any later start end at once.
 */
using System;
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Windows.Tutorial;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    [Serializable]
    public class WindowTutorialBalloon
    {
        public string title;
        public string description;
    }

    [Serializable]
    public class TutorialStep
    {
        public CanvasGroup canvasGroup;
        public string description;
        [SerializeField]
        public TextBalloonSubPrefab textBalloon;
    }

    public class WindowTutorial : TutorialBase, IOnBackButtonPressed
    {
        [SerializeField]
        private string tutorialId;
        [SerializeField]
        private WindowID windowId;

        private ServiceReference<IWindowService> windowManager =
            new ServiceReference<IWindowService>(ServiceLocatorRelativeTo.Scene);

        [SerializeField]
        private CanvasGroup[] subTutorials;

        [SerializeField]
        private TutorialStep[] tutorialSteps;

        /// <summary>
        /// Starts at -1 so the first StartTutorial advances to step 0 without fading out a previous
        /// step.
        /// </summary>
        private int currentIndex;

        protected TutorialWindow tutorialWidgets;

        private string playerprefsKey
        {
            // Per-tutorial flag key: 0 or missing means not finished, and 1 is written when the
            // tutorial ends.
            get { return "MIRAGE_TUTORIAL_" + tutorialId; }
        }
        protected override string TutorialId
        {
            get { return tutorialId; }
        }

        public WindowID WindowID { get { return windowId; } }

        void Awake()
        {
            currentIndex = -1;
            tutorialWidgets = windowManager.Reference.GetWindow<TutorialWindow>();
        }

        public override bool IsAvailable
        {
            get { return PlayerPrefs.GetInt(playerprefsKey, 0) == 0; }
        }

        private void OnTutorialLoaded()
        {
            tutorialWidgets.TapToContinue(() => {
                // Example with three steps: the tap at index 2 logs step 3 with isFinal true, and
                // StartTutorial then advances the index to 3, which equals the length and ends the
                // tutorial.
                this.EndTutorialStep(this.tutorialSteps[this.currentIndex].description, this.currentIndex + 1, this.currentIndex + 1 >= this.tutorialSteps.Length);
                this.StartTutorial();
            });
        }

        protected override void OnTutorialStarted()
        {
            // An already completed tutorial ends immediately instead of showing a step.
            if (PlayerPrefs.GetInt(playerprefsKey, 0) == 1)
            {
                EndTutorial();
                return;
            }

            if (currentIndex >= 0)
            {
                tutorialSteps[currentIndex].canvasGroup.DOFade(0, 0.4f);
            }

            currentIndex++;

            // The length check comes first, so indexing past the array never happens. A null entry
            // also ends the sequence early.
            if (tutorialSteps.Length == currentIndex || tutorialSteps[currentIndex] == null)
            {
                EndTutorial();
                return;
            }
            tutorialSteps[currentIndex].canvasGroup.gameObject.SetActive(true);
            tutorialSteps[currentIndex].canvasGroup.DOFade(1, 0.4f);

            // The tap handler is registered only after the 0.4 second fade-in has had time to
            // finish.
            Routine.WaitForSeconds(0.5f, OnTutorialLoaded);

        }

        protected override void OnTutorialEnded()
        {

            if (gameObject == null)
                return;

            
            // Saved before the fade-out, so the tutorial counts as completed even if the object is
            // gone before cleanup finishes.
            PlayerPrefs.SetInt(playerprefsKey, 1);

            // Destruction at 0.6 seconds comes after the 0.5 second cleanup, so the steps are
            // hidden before the object disappears.
            Destroy(gameObject, 0.6f);

            Routine.WaitForSeconds(0.5f, () => {
                for (int i = 0; i < tutorialSteps.Length; i++)
                {
                    if (tutorialSteps[i] == null ||
                        tutorialSteps[i].canvasGroup == null)
                        continue;

                    tutorialSteps[i].canvasGroup.alpha = 0;
                    tutorialSteps[i].canvasGroup.gameObject.SetActive(false);
                }
            });
        }

        public void OnBackButtonPressed()
        {
            
        }
    }
}
