/*
 * Shows the battle mode choice and the ranked deck selection view. On window initialization it
 * subscribes to focus changes, wires the ranked, back and rewards buttons, and builds two reusable
 * DOTween sequences. One sequence staggers the mode buttons up from below; the other slides and
 * fades in the deck selection area. Choosing ranked sets the game type, hides the other buttons,
 * shows deck selection, switches the background and raises OnGameModeSelectedEvent. Regaining
 * focus from matchmaking, deck selection or rank rewards returns straight to the ranked view. Any
 * other focus change, and back from deck selection, shows the mode buttons.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public sealed class BattleModeStartWindow : ModeStartWindow, IOnBackButtonPressed
    {
        [SerializeField]
        private Button casualButton;
        [SerializeField]
        private Button rankedButton;
        [SerializeField]
        private RectTransform[] buttons;
        [SerializeField]
        private GameObject deckSelect;
        [SerializeField]
        private CanvasGroup deckGroup;
        [SerializeField]
        private TextButtonSubPrefab backButton;
        [SerializeField]
        private Button rankRewardsButton;

        private ServiceReference<IRankingService> rankingService = new ServiceReference<IRankingService>();
        private ServiceReference<UserDataService> userData = new ServiceReference<UserDataService>();
        private ServiceReference<BackgroundController> backgroundController = new ServiceReference<BackgroundController>();
        private Sequence buttonShowSequence;
        private Sequence deckSelectSequence;
        /// <summary>
        /// Stored so the focus handler can recognise focus events aimed at this window by ID.
        /// </summary>
        private Window window;

        public event Action<GameType> OnGameModeSelectedEvent;
        private void DispatchGameModeSelectedEvent(GameType gameType)
        {
            if (OnGameModeSelectedEvent != null)
            {
                OnGameModeSelectedEvent(gameType);
            }
        }

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);

            this.window = window;

            windowService.Reference.OnFocusWindowChangedEvent += OnFocusWindowChangedEvent;

            rankedButton.onClick.AddListener(OpenRankedStartScreen);
            backButton.Instance.Button.onClick.AddListener(OnBackClick);
            rankRewardsButton.onClick.AddListener(OnRewardsClick);

            CreateTransitions();
        }

        private void CreateTransitions()
        {
            // Auto-kill is off so both sequences survive completion and can be replayed with
            // Restart each time a view opens.
            buttonShowSequence = DOTween.Sequence();
            buttonShowSequence.SetAutoKill(false);

            for (int i = 0; i < buttons.Length; i++)
            {
                RectTransform transform = buttons[i];
                CanvasGroup group = transform.GetComponent<CanvasGroup>();
                float originalY = transform.anchoredPosition.y;
                // Later buttons start earlier: button 0 starts at 0.1s, button 1 at 0.05s and
                // button 2 at 0s.
                float disappearTime = (0.1f - (i * 0.05f));
                float duration = 0.54f;
                // Replaying the sequence first resets each button: active, transparent and 500
                // units below its Y as it was when the sequence was built.
                buttonShowSequence.InsertCallback(0, () =>
                {
                    transform.gameObject.SetActive(true);
                    group.alpha = 0f;
                    transform.anchoredPosition = new Vector2(transform.anchoredPosition.x, originalY - 500);
                });
                buttonShowSequence.Insert(disappearTime, transform.DOAnchorPosY(originalY, duration).SetEase(Ease.OutQuint));
                buttonShowSequence.Insert(disappearTime, group.DOFade(1, duration));
            }

            deckSelectSequence = DOTween.Sequence();
            deckSelectSequence.SetAutoKill(false);

            // The From tweens capture the current position and alpha as end values. Deck selection
            // therefore starts 15 units lower and transparent, then settles about 0.233s into the
            // sequence.
            deckSelectSequence.Insert(0.2333f, deckSelect.transform.DOLocalMove(deckSelect.transform.localPosition + Vector3.up * -15f, 0.5f).From().SetEase(Ease.OutBack));
            deckSelectSequence.Insert(0.233f, deckGroup.DOFade(0, 0.3f).From());
        }

        private void OnFocusWindowChangedEvent(IWindow oldWindow, IWindow newWindow)
        {
            // Ignores focus changes that leave or pass through no window, or that do not land on
            // this window.
            if (oldWindow == null || newWindow == null || newWindow.ID != window.ID)
            {
                return;
            }

            if (oldWindow.ID == WindowID.MatchmakingWindow || oldWindow.ID == WindowID.DeckSelectionPopupWindow || oldWindow.ID == WindowID.RankRewardsPopupWindow)
            {
                OpenRankedStartScreen();
            }
            else
            {
                OpenModeSelectScreen();
            }
        }

        private void OpenModeSelectScreen()
        {
            backgroundController.Reference.SetBackground(Camera.Background.Standard);
            deckSelect.gameObject.SetActive(false);
            for (int i = 0; i < buttons.Length; i++)
            {
                // Re-enables the button that SetView disabled.
                buttons[i].GetComponent<Button>().interactable = true;
            }

            // The sequence's opening callback reactivates the buttons that SetView hid.
            buttonShowSequence.Restart();
        }

        private void OpenRankedStartScreen()
        {
            // Runs both from the ranked button and from the focus handler, so returning from
            // matchmaking or the popups rebuilds the ranked view.
            gameDataService.Reference.GameType = GameType.Ranked;
            SetView(rankedButton);

            backgroundController.Reference.SetBackground(Camera.Background.Ranked);

            DispatchGameModeSelectedEvent(GameType.Ranked);
        }

        private void OnRewardsClick()
        {
            windowService.Reference.Open(WindowID.RankRewardsPopupWindow);
        }

        public void SetView(Button button)
        {
            // Jumps the entrance sequence to its end first, so running tweens do not keep moving
            // or fading buttons after the view changes.
            buttonShowSequence.Complete();

            button.interactable = false;

            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].gameObject != button.gameObject)
                {
                    //Hide Button
                    buttons[i].gameObject.SetActive(false);
                }
                else
                {
                    // Only the chosen button stays visible; it slides to anchored Y 0 while deck
                    // selection animates in.
                    StartCoroutine(TransitionDeckSelect(buttons[i]));
                }
            }
        }

        private new void OnBackClick()
        {
            // Active deck selection means the ranked view is showing, so back steps out to the
            // mode buttons rather than leaving the window.
            if (deckSelect.gameObject.activeSelf)
            {
                OpenModeSelectScreen();
                return;
            }
            else
            {
                windowService.Reference.Open(WindowID.MainMenuWindow);
            }
        }

        private IEnumerator TransitionDeckSelect(RectTransform activeButton)
        {
            // Activated before the restart so its tweens play on a visible object.
            deckSelect.gameObject.SetActive(true);

            deckSelectSequence.Restart();
            activeButton.DOAnchorPosY(0f, 0.266f).SetEase(Ease.InOutCirc);

            yield return deckSelectSequence.WaitForCompletion();
        }

        protected override void OnStartButtonClick()
        {
            // When matchmaking later hands focus back, the focus handler reopens the ranked view.
            windowService.Reference.Open(WindowID.MatchmakingWindow);
        }

        public void OnBackButtonPressed()
        {
            // Routes the device back button through the same handler as the on-screen back button.
            backButton.Instance.Button.onClick.Invoke();
        }
    }
}
