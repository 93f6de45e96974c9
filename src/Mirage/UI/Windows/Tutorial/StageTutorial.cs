/*
 * Base for the stage tutorials. It supplies the serialized tutorial and stage ids, fetches the
 * TutorialWindow that subclasses drive through tutorialWidgets, and adjusts the gameplay HUD for
 * the tutorial's duration. OnTutorialStarted changes the done-button rule and the bin controller,
 * and OnTutorialEnded restores them. Subclasses call the base start first.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.UI.Windows.Gameplay;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Tutorial
{
    public class StageTutorial : TutorialBase
    {
        [SerializeField]
        private string tutorialId;

        protected override string TutorialId
        {
            get
            {
                return this.tutorialId;
            }
        }

        [SerializeField]
        private string stageID;

        public string StageID
        {
            get
            {
                return this.stageID;
            }
        }

        /// <summary>
        /// Applied inverted: the default true sets ShowButtonWhenActionsLeft to false.
        /// </summary>
        [SerializeField]
        private bool disableDoneButtonWhenActionsLeft = true;

        /// <summary>
        /// Decides whether the bin controller stays enabled and on screen during the tutorial.
        /// </summary>
        [SerializeField]
        private bool refreshCardEnabled;
        private ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>(null);

        protected TutorialWindow tutorialWidgets;

        private ServiceReference<PlayerCardVisualsController> playerCardController = new ServiceReference<PlayerCardVisualsController>(null);
        private ServiceReference<IAnalyticsService> analyticsService = new ServiceReference<IAnalyticsService>(null);

        /// <summary>
        /// Saved at start so the end can put the bin back; it is Vector3.zero if the end runs
        /// without a start.
        /// </summary>
        private Vector3 binControllerPosition;

        private void Awake()
        {
            this.tutorialWidgets = windowManager.Reference.GetWindow<TutorialWindow>();
        }

        protected override void OnTutorialStarted()
        {
            DoneButtonController.instance.ShowButtonWhenActionsLeft = !this.disableDoneButtonWhenActionsLeft;
            this.playerCardController.Reference.BinController.Enabled = this.refreshCardEnabled;

            this.binControllerPosition = this.playerCardController.Reference.BinController.gameObject.transform.position;
            // With refreshCardEnabled false, a bin at (100, 50, 0) moves to (100, -950, 0); with
            // true it stays put.
            this.playerCardController.Reference.BinController.gameObject.transform.position = binControllerPosition + 
                (Vector3.down * (this.refreshCardEnabled ? 0 : 1000));
        }

        protected override void OnTutorialEnded()
        {
            // Restores fixed defaults rather than the values found at start.
            DoneButtonController.instance.ShowButtonWhenActionsLeft = true;
            this.playerCardController.Reference.BinController.Enabled = true;
            this.playerCardController.Reference.BinController.gameObject.transform.position = this.binControllerPosition;
        }

        private void OnBackButtonPressed()
        {
            this.gameObject.SetActive(this.windowManager.Reference.FocussedWindow.ID == WindowID.GameplayWindow);
        }
    }
}
