using System;
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.Utilities;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    /// <summary>
    /// Base for a tutorial: StartTutorial and EndTutorial run the subclass hook first, then raise
    /// the matching event.
    /// </summary>
    public abstract class TutorialBase : MonoBehaviour
    {
        /// <summary>
        /// Looked up on each access of tutorialWindow, not cached.
        /// </summary>
        protected ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>(ServiceLocatorRelativeTo.Scene);
        protected TutorialWindow tutorialWindow
        {
            get { return windowService.Reference.GetWindow<TutorialWindow>(); }
        }

        private ServiceReference<IAnalyticsService> analyticsService =
             new ServiceReference<IAnalyticsService>(ServiceLocatorRelativeTo.Scene);

        public event Action OnTutorialStartedEvent;
        public event Action OnTutorialEndedEvent;

        /// <summary>
        /// Sent with every step reported to analytics, so it names the tutorial there.
        /// </summary>
        protected abstract string TutorialId { get; }

        public virtual bool IsAvailable
        {
            get { return true; }
        }
        /// <summary>
        /// Subclasses may call this again to move to the next step, so OnTutorialStartedEvent can
        /// fire more than once per tutorial.
        /// </summary>
        public void StartTutorial()
        {
            OnTutorialStarted();
            OnTutorialStartedEvent.Dispatch();
        }

        public void EndTutorial()
        {
            OnTutorialEnded();
            OnTutorialEndedEvent.Dispatch();
        }

        /// <summary>
        /// A call to this method should tell the analytics service to log the completion of a tutorial step.
        /// </summary>
        /// <param name="description">A description of the step</param>
        /// <param name="step">The step number</param>
        /// <param name="isFinal">Whether or not it is the final step of the tutorial. </param>
        protected void EndTutorialStep(string description, int step, bool isFinal)
        {
            // Only reports the step; it does not advance or end the tutorial.
            analyticsService.Reference.TutorialStepEnds(TutorialId, description, step, isFinal);
        }

        protected abstract void OnTutorialStarted();

        protected abstract void OnTutorialEnded();
    }
}
