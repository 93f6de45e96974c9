/*
 * Hosts tutorial prefabs over the UI and gameplay. Each time any window is shown it picks the
 * first available tutorial for that window, or on the main menu the first available specific
 * tutorial. When a campaign game initializes it picks the tutorial for the selected stage. Only
 * one tutorial instance lives at a time: loading one closes the previous one, copies the prefab
 * under tutorialRoot, starts it and opens this window if needed. Running tutorials call the
 * balloon, blocker and tap-to-continue helpers, which share the continue button and the settings
 * blocker.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.SceneManagement;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Generic;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.UI.Windows.Tutorial;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class TutorialWindow : Window, IOnWindowInitialized, IOnGameSceneStart
    {
        #region Serialized fields
        [SerializeField] private StageTutorials campaignStageTutorials;
        [SerializeField] private WindowTutorials windowTutorials;
        [SerializeField] private SpecificTutorials specificTutorials;
        [SerializeField] private GameObject tutorialRoot;
        [SerializeField] private Button continueButton;
        [SerializeField] private UICollider interactionBlocker;

        [Header("Balloons")]
        [SerializeField] private TextBalloonSubPrefab balloon;
        [SerializeField] private TextBalloonSubPrefab continueBalloon;
        [SerializeField] private CanvasGroup settingsBlocker;
        #endregion

        #region Properties
        public TutorialBase SelectedTutorial => selectedTutorial;
        #endregion

        #region Stage tutorials
        [Serializable]
        public class StageTutorialsOrientations : OrientationTutorials<StageTutorial> { }
        [Serializable]
        public class StageTutorials : TutorialCollection<StageTutorial, StageTutorialsOrientations> { }
        /// <summary>
        /// Stage tutorials keyed by stage ID, filled once in OnWindowInitialized and read by
        /// LoadCampaignTutorial.
        /// </summary>
        private Dictionary<string, StageTutorial> stageTutorialsById = new Dictionary<string, StageTutorial>();
        #endregion

        #region Window tutorials
        [Serializable]
        public class WindowTutorialsOrientations : OrientationTutorials<WindowTutorial> { }
        [Serializable]
        public class WindowTutorials : TutorialCollection<WindowTutorial, WindowTutorialsOrientations> { }
        #endregion

        #region Specific tutorials
        [Serializable]
        public class SpecificTutorialsOrientations : OrientationTutorials<TutorialBase> { }
        [Serializable]
        public class SpecificTutorials : TutorialCollection<TutorialBase, SpecificTutorialsOrientations> { }
        #endregion

        #region References
        private readonly ServiceReference<CampaignService> campaignService = new ServiceReference<CampaignService>();
        private readonly ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private readonly ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private readonly ServiceReference<PlayerCardVisualsController> playerCardController = new ServiceReference<PlayerCardVisualsController>();

        /// <summary>
        /// The live instance rather than the prefab; SelectedTutorial exposes it.
        /// </summary>
        private TutorialBase selectedTutorial;
        /// <summary>
        /// The balloon last shown by ShowBalloon; HideBalloon and the drag handlers act on it.
        /// </summary>
        private TextBalloonSubPrefab selectedBalloon;
        private Sequence balloonTween;
        #endregion

        #region Lifecycle
        /// <summary>
        /// Starts with every overlay hidden, subscribes to window shows and builds the stage
        /// lookup. Dictionary.Add throws if two stage tutorials share a StageID.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            balloon.gameObject.SetActive(false);
            continueBalloon.gameObject.SetActive(false);
            continueButton.gameObject.SetActive(false);
            settingsBlocker.gameObject.SetActive(false);
            interactionBlocker.gameObject.SetActive(false);

            windowService.Reference.OnShowWindowEvent += OnWindowShown;

            for (int i = 0; i < campaignStageTutorials.Length; i++)
            {
                stageTutorialsById.Add(campaignStageTutorials[i].StageID, campaignStageTutorials[i]);
            }
        }

        private void OnWindowShown(IWindow window)
        {
            ShowAvailableTutorials(window.ID);
        }

        /// <summary>
        /// The window tutorial search stops at the first available match. Specific tutorials are
        /// tried only on the main menu, and only when no window tutorial matched.
        /// </summary>
        private void ShowAvailableTutorials(WindowID windowId)
        {
            TutorialBase iterationTutorial = null;
            for (int i = 0; i < windowTutorials.Length && iterationTutorial == null; i++)
            {
                if (windowId == windowTutorials[i].WindowID && windowTutorials[i].IsAvailable)
                {
                    iterationTutorial = windowTutorials[i];
                }
            }

            if (windowId == WindowID.MainMenuWindow)
            {
                for (int i = 0; i < specificTutorials.Length && iterationTutorial == null; i++)
                {
                    var iterationSpecificTutorial = specificTutorials[i].GetComponent<TutorialBase>();
                    if (iterationSpecificTutorial != null && iterationSpecificTutorial.IsAvailable)
                    {
                        iterationTutorial = iterationSpecificTutorial;
                    }
                }
            }

            if (iterationTutorial == null)
            {
                return;
            }

            // Declared before it is assigned so the handler can unsubscribe itself. When a
            // tutorial ends the search runs again for the same window, so that window's tutorials
            // play one after another until none is available.
            Action onTutorialEnded = null;

            onTutorialEnded = () =>
            {
                SelectedTutorial.OnTutorialEndedEvent -= onTutorialEnded;
                ShowAvailableTutorials(windowId);
            };

            LoadTutorial(iterationTutorial);
            // Subscribed after LoadTutorial so it attaches to the new instance rather than the
            // prefab.
            SelectedTutorial.OnTutorialEndedEvent += onTutorialEnded;
        }

        public void OnGameSceneStart()
        {
            // Hooks game start and end; campaign tutorials are loaded only through
            // OnGameInitialized.
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            // Only campaign games get stage tutorials.
            if (gameDataService.Reference.GameType == GameType.Campaign)
            {
                LoadCampaignTutorial();
            }
        }

        private void OnGameTerminated()
        {
            // When a game ends with a tutorial running, both the tutorial and this window are
            // closed.
            if (selectedTutorial != null)
            {
                CloseTutorial(selectedTutorial);
                windowService.Reference.Close(this);
            }
        }
        #endregion

        #region Tutorial loading
        private void LoadWindowTutorial(WindowTutorial tutorial)
        {
            if (selectedTutorial != null)
            {
                CloseTutorial(selectedTutorial);
            }

            LoadTutorial(tutorial);
        }

        /// <summary>
        /// The previous tutorial is closed first even when no stage tutorial follows. Nothing loads
        /// when the selected stage has no entry or its tutorial is not available.
        /// </summary>
        private void LoadCampaignTutorial()
        {
            if (selectedTutorial != null)
            {
                CloseTutorial(selectedTutorial);
            }

            if (!stageTutorialsById.TryGetValue(campaignService.Reference.SelectedStage.Id, out var stageTutorial))
            {
                return;
            }

            if (!stageTutorial.IsAvailable)
            {
                return;
            }

            LoadTutorial(stageTutorial);
        }

        /// <summary>
        /// Instantiate copies the prefab, and parenting with worldPositionStays false keeps its
        /// local layout under tutorialRoot. The window is opened only if it is inactive.
        /// </summary>
        private void LoadTutorial(TutorialBase tutorial)
        {
            if (selectedTutorial != null)
            {
                CloseTutorial(selectedTutorial);
            }

            selectedTutorial = Instantiate(tutorial);
            selectedTutorial.transform.SetParent(tutorialRoot.transform, false);
            selectedTutorial.StartTutorial();

            if (!gameObject.activeInHierarchy)
            {
                windowService.Reference.Open(this);
            }
        }

        public void CloseCurrentTutorial()
        {
            if (selectedTutorial != null)
            {
                CloseTutorial(selectedTutorial);
            }
        }

        /// <summary>
        /// EndTutorial runs before the object is destroyed, and clearing the continue listeners
        /// stops a callback from the closed tutorial firing later.
        /// </summary>
        private void CloseTutorial(TutorialBase tutorial)
        {
            tutorial.EndTutorial();
            HideBalloon();
            continueButton.onClick.RemoveAllListeners();
            continueButton.gameObject.SetActive(false);
            Destroy(tutorial.gameObject);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// A tap callback selects the continue balloon instead of the plain one. The balloon sits
        /// heightFromCenter above the local origin; the default 338 gives a local position of (0,
        /// 338, 0). Options and popups are closed and settings stay blocked while it shows.
        /// </summary>
        public void ShowBalloon(string title, string description, float heightFromCenter = 338f, Action tapToContinueCallback = null, bool hideWhenCardDragged = false)
        {
            bool continuable = tapToContinueCallback != null;
            if (continuable)
            {
                selectedBalloon = continueBalloon;
            }
            else
            {
                selectedBalloon = balloon;
            }

            selectedBalloon.gameObject.SetActive(true);
            selectedBalloon.Instance.SetContent(title, null, description, true);
            selectedBalloon.Instance.Show();
            selectedBalloon.transform.localPosition = Vector3.up * heightFromCenter;

            CloseConcedeAndOptions();
            settingsBlocker.gameObject.SetActive(true);
            TapToContinue(tapToContinueCallback);

            // The drag handlers hide the balloon when a drag starts and stay subscribed until a
            // card is actually played.
            if (hideWhenCardDragged)
            {
                playerCardController.Reference.CardDragPointer.OnCardDragBegin += OnCardDragBegin;
                playerCardController.Reference.CardDragPointer.OnCardDragEnd += OnCardDragEnd;
            }
        }

        /// <summary>
        /// Closes the gameplay options window and the info popup window so they do not cover the
        /// tutorial.
        /// </summary>
        public void CloseConcedeAndOptions()
        {
            Service<IWindowService>.Instance.GetWindow(WindowID.GameplayOptionsWindow).Close();
            if ((Service<IWindowService>.Instance.GetWindow(WindowID.InfoPopupWindow) as InfoPopupWindow).HasCloseButton)
            {
                Service<IWindowService>.Instance.GetWindow(WindowID.InfoPopupWindow).Close();
            }

            Service<IWindowService>.Instance.GetWindow(WindowID.InfoPopupWindow).Close();
        }

        private void OnCardDragBegin(CardVisuals visuals, PointerEventData pointerEventData)
        {
            HideBalloon();
        }

        private void OnCardDragEnd(CardVisuals visuals, bool played)
        {
            // A played card ends the drag watch, and a cancelled drag shows the same balloon
            // again.
            if (played)
            {
                playerCardController.Reference.CardDragPointer.OnCardDragBegin -= OnCardDragBegin;
                playerCardController.Reference.CardDragPointer.OnCardDragEnd -= OnCardDragEnd;
            }
            else
            {
                selectedBalloon.Instance.Show();
            }
        }

        public void HideBalloon()
        {
            if (selectedBalloon != null)
            {
                selectedBalloon.Instance.Hide();
            }

            // Also lifts the settings blocker, even when no balloon was ever shown.
            settingsBlocker.gameObject.SetActive(false);
        }

        public void BlockSettings()
        {
            settingsBlocker.gameObject.SetActive(true);
        }

        public void UnblockSettings()
        {
            settingsBlocker.gameObject.SetActive(false);
        }

        public void DisableInteraction()
        {
            interactionBlocker.gameObject.SetActive(true);
        }

        public void EnableInteraction()
        {
            interactionBlocker.gameObject.SetActive(false);
        }

        /// <summary>
        /// A null callback leaves the button hidden. Otherwise the listener runs once: it calls the
        /// callback, hides the button and the blocker, then removes all listeners so a second tap
        /// cannot repeat it.
        /// </summary>
        public void TapToContinue(Action callback)
        {
            if (callback == null)
            {
                return;
            }

            CloseConcedeAndOptions();
            settingsBlocker.gameObject.SetActive(true);
            continueButton.gameObject.SetActive(true);
            continueButton.onClick.AddListener(() =>
            {
                callback();
                continueButton.gameObject.SetActive(false);
                settingsBlocker.gameObject.SetActive(false);
                continueButton.onClick.RemoveAllListeners();
            });
        }

        /// <summary>
        /// Presses the continue button from code, and only while it is shown, so callers can
        /// advance without a tap.
        /// </summary>
        public void Continue()
        {
            if (continueButton.IsActive())
                continueButton.onClick.Invoke();
        }
        #endregion
    }
}
