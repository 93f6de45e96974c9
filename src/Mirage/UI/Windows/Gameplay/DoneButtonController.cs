/*
 * Drives the gameplay end-turn button from game, timer and result-queue events.
 * OnWindowInitialized sets the static instance and hooks game start, game end, language changes
 * and clicks. OnGameInitialized resets the turn flags, hides the button and subscribes to turn,
 * timer and result-queue notifications. Each notification updates playerHasTime, localPlayerTurn
 * and noOneHasTurn, then calls UpdateButtonState, which maps those flags and the game's options to
 * a ButtonState. ChangeButtonState turns that state into a label, colours and interactability, and
 * ShowButton animates them with DOTween colour fades.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Timers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	[RequireComponent(typeof(Button))]
	public class DoneButtonController : MonoBehaviour, IOnWindowInitialized
	{
		/// <summary>
		/// As ChangeButtonState applies them: Actions and NoActions are clickable with the end-turn
		/// label, ActionsNonInteractive shows that label disabled, YourTurn and EnemyTurn show
		/// their own labels disabled, and NoButton blanks the label and fades everything to
		/// transparent.
		/// </summary>
		public enum ButtonState
		{
			Actions = 0,
			ActionsNonInteractive = 1,
			NoActions = 2,
			NoButton = 3,
			EnemyTurn = 4,
			YourTurn = 5
		}

		/// <summary>
		/// Reassigned on every OnWindowInitialized, so the most recently initialized controller is
		/// the one referenced.
		/// </summary>
		public static DoneButtonController instance;

		[SerializeField]
		private Button button;

		[SerializeField]
		private Image buttonLineSprite;

		[SerializeField]
		private Image buttonFillSprite;

		[SerializeField]
		private TextMeshProUGUI text;

		[SerializeField]
		private string yourTurnLocalizationKey;

		[SerializeField]
		private string enemyTurnLocalizationKey;

		[SerializeField]
		private string endTurnLocalizationKey;

		[SerializeField]
		private Color yourTurnFillColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color yourTurnLineColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color enemyTurnFillColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color enemyTurnLineColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color actionsLeftFillColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color actionsLeftLineColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color actionsDisabledFillColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color actionsDisabledLineColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color noActionsLeftFillColor = new Color(1f, 1f, 1f, 1f);

		[SerializeField]
		private Color noActionsLeftLineColor = new Color(1f, 1f, 1f, 1f);

		/// <summary>
		/// Read only by UpdateButtonState, so setting it changes nothing on screen until that
		/// method runs again; OnGameInitialized resets it to true for every new game.
		/// </summary>
		public bool ShowButtonWhenActionsLeft
		{
			get
			{
				return showButtonWhenActionsLeft;
			}
			set
			{
				showButtonWhenActionsLeft = value;
			}
		}

		public bool ShowButtonWhenRecycleLeft
		{
			get
			{
				return showButtonWhenRecycleLeft;
			}
			set
			{
				showButtonWhenRecycleLeft = value;
			}
		}

		private bool showButtonWhenActionsLeft = true;

		private bool showButtonWhenRecycleLeft = true;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<TimerService> timerService;

		private ServiceReference<ILocalizationService> localizationService;

		/// <summary>
		/// True while the local player may still act: set on the local player's TurnStarted and on
		/// timer start or extension, cleared when the timer ends or the turn ends.
		/// </summary>
		private bool playerHasTime;

		private bool localPlayerTurn;

		/// <summary>
		/// True from game start until the first TurnStarted, keeping the button in NoButton.
		/// </summary>
		private bool noOneHasTurn;

		/// <summary>
		/// White with zero alpha; used for NoButton and for the line sprite of every
		/// non-interactive state.
		/// </summary>
		private Color hiddenColor = new Color(1f, 1f, 1f, 0f);

		/// <summary>
		/// Holds Actions, the enum default, until HideButtonInstantly sets NoButton.
		/// </summary>
		private ButtonState buttonState;

		public void OnWindowInitialized(Window window)
		{
			instance = this;
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
			Service<ILocalizationService>.Instance.OnLanguageChangeEvent += OnLanguageChanged;
			button.onClick.AddListener(OnButtonClick);
		}

		private void OnDestroy()
		{
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
			Service<ILocalizationService>.Instance.OnLanguageChangeEvent -= OnLanguageChanged;
		}

		/// <summary>
		/// ChangeButtonState ignores a request for the current state, so the controller passes
		/// through NoButton to force ShowButton to fetch the label again in the new language. If
		/// the state already is NoButton, both calls return early and the empty label stays.
		/// </summary>
		private void OnLanguageChanged(ILocalizationService service)
		{
			ButtonState pCurrentButtonState = buttonState;
			ChangeButtonState(ButtonState.NoButton);
			ChangeButtonState(pCurrentButtonState);
		}

		/// <summary>
		/// Setting noOneHasTurn makes any UpdateButtonState before the first TurnStarted yield
		/// NoButton.
		/// </summary>
		private void OnGameInitialized()
		{
			showButtonWhenActionsLeft = true;
			showButtonWhenRecycleLeft = true;
			localPlayerTurn = false;
			playerHasTime = false;
			noOneHasTurn = true;
			HideButtonInstantly();
			gameService.Reference.OnLocalPlayerEndTurnEvent += OnTurnEnded;
			timerService.Reference.LocalPlayerTimerStarted += OnTurnTimerStarted;
			timerService.Reference.LocalPlayerTimerEnded += OnTurnTimerEnded;
			timerService.Reference.LocalPlayerTimerExtended += OnTurnTimerExtended;
			GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
			gameResultQueue.AddResultListener<TurnStarted>(OnTurnStarted);
			gameResultQueue.AddResultListener<ResultQueueStarted>(OnResultQueueStarted);
			gameResultQueue.AddResultListener<ResultQueueFinished>(OnResultQueueFinished);
		}

		private void OnGameTerminated()
		{
			gameService.Reference.OnLocalPlayerEndTurnEvent -= OnTurnEnded;
			timerService.Reference.LocalPlayerTimerStarted -= OnTurnTimerStarted;
			timerService.Reference.LocalPlayerTimerEnded -= OnTurnTimerEnded;
			timerService.Reference.LocalPlayerTimerExtended -= OnTurnTimerExtended;
		}

		private void OnTurnStarted(TurnStarted gameResult)
		{
			// The turn owner counts as having time right away, before any timer event arrives.
			playerHasTime = gameResult.Player == gameService.Reference.LocalPlayer;
			localPlayerTurn = playerHasTime;
			noOneHasTurn = false;
			// YourTurn is applied before UpdateButtonState because the result-queue branch there
			// leaves YourTurn alone. While the queue is playing, the "your turn" label therefore
			// stays until the queue finishes. On an enemy turn it is replaced by EnemyTurn at
			// once.
			ChangeButtonState(ButtonState.YourTurn);
			UpdateButtonState();
		}

		private void OnTurnTimerStarted()
		{
			playerHasTime = true;
			UpdateButtonState();
		}

		private void OnTurnTimerExtended()
		{
			playerHasTime = true;
			UpdateButtonState();
		}

		private void OnTurnTimerEnded()
		{
			playerHasTime = false;
			UpdateButtonState();
		}

		private void OnTurnEnded()
		{
			playerHasTime = false;
			localPlayerTurn = false;
			UpdateButtonState();
		}

		private void OnButtonClick()
		{
			// The state switches to EnemyTurn immediately instead of waiting for OnTurnEnded,
			// which then finds the same state and changes nothing.
			StatusWindow.Show(gameService.Reference.EndTurn(), false, 3f, true);
			ChangeButtonState(ButtonState.EnemyTurn);
		}

		private void OnResultQueueStarted(ResultQueueStarted gameResult)
		{
			UpdateButtonState();
		}

		private void OnResultQueueFinished(ResultQueueFinished gameResult)
		{
			// Turn ownership is recomputed from the active player after queued results finish,
			// since those results can change whose turn it is.
			localPlayerTurn = gameService.Reference.ActivePlayer == gameService.Reference.LocalPlayer;
			UpdateButtonState();
		}

		/// <summary>
		/// Checks run in priority order: no turn yet, not the local turn, results still playing, no
		/// time or no options. Only after all of these does it pick a state from the option flags.
		/// Example: both Show flags are true, HasOptions is false and HasRecycleOptions is false,
		/// so the result is NoActions. If either option flag is true, the result is Actions.
		/// </summary>
		public void UpdateButtonState()
		{
			if (noOneHasTurn)
			{
				ChangeButtonState(ButtonState.NoButton);
			}
			else if (!localPlayerTurn)
			{
				ChangeButtonState(ButtonState.EnemyTurn);
			}
			else if (gameService.Reference.GameResultQueue.IsPlaying)
			{
				if (buttonState != ButtonState.YourTurn)
				{
					ChangeButtonState(ButtonState.ActionsNonInteractive);
				}
			}
			else if (!playerHasTime || gameService.Reference.Options == null)
			{
				ChangeButtonState(ButtonState.ActionsNonInteractive);
			}
			else
			{
				bool chosenOptionsLeft = gameService.Reference.Options.HasOptions;
				bool hasRecycleOptions = gameService.Reference.Options.HasRecycleOptions;
				if (showButtonWhenActionsLeft && showButtonWhenRecycleLeft)
				{
					ChangeButtonState((!chosenOptionsLeft && !hasRecycleOptions) ? ButtonState.NoActions : ButtonState.Actions);
				}
				else if (!showButtonWhenActionsLeft && showButtonWhenRecycleLeft)
				{
					// ShowButtonWhenActionsLeft is false here, so remaining options give the
					// non-clickable YourTurn state. Example: HasOptions true and HasRecycleOptions
					// false gives YourTurn; HasOptions false gives NoActions.
					ChangeButtonState(chosenOptionsLeft ? ButtonState.YourTurn : ButtonState.NoActions);
				}
				else if (showButtonWhenActionsLeft && !showButtonWhenRecycleLeft)
				{
					ChangeButtonState(hasRecycleOptions ? ButtonState.YourTurn : ButtonState.NoActions);
				}
				else
				{
					ChangeButtonState((chosenOptionsLeft || hasRecycleOptions) ? ButtonState.YourTurn : ButtonState.NoActions);
				}
			}
		}

		public void ChangeButtonState(ButtonState state)
		{
			// Repeated UpdateButtonState calls with an unchanged outcome do not restart the colour
			// tweens.
			if (buttonState == state)
			{
				return;
			}
			switch (state)
			{
				case ButtonState.Actions:
					ShowButton(interactable: true, endTurnLocalizationKey, actionsLeftLineColor, actionsLeftFillColor);
					break;
				case ButtonState.ActionsNonInteractive:
					ShowButton(interactable: false, endTurnLocalizationKey, actionsDisabledLineColor, actionsDisabledFillColor);
					break;
				case ButtonState.NoActions:
					ShowButton(interactable: true, endTurnLocalizationKey, noActionsLeftLineColor, noActionsLeftFillColor);
					break;
				case ButtonState.YourTurn:
					ShowButton(interactable: false, yourTurnLocalizationKey, yourTurnLineColor, yourTurnFillColor);
					break;
				case ButtonState.EnemyTurn:
					ShowButton(interactable: false, enemyTurnLocalizationKey, enemyTurnLineColor, enemyTurnFillColor);
					break;
				case ButtonState.NoButton:
					ShowButton(interactable: false, null, hiddenColor, hiddenColor);
					break;
			}
			buttonState = state;
		}

		/// <summary>
		/// Any running tween on each target is killed first so that fades do not compete. The
		/// white-flash path runs only on a switch from non-clickable to clickable. It flashes line,
		/// fill and text to white over 0.1s, swaps the label when the line flash completes, and
		/// then fades to the target colours over 0.4s. Every other change swaps the label at once
		/// and fades over 0.4s.
		/// </summary>
		private void ShowButton(bool interactable, string localizationKey, Color lineColor, Color fillColor)
		{
			if (button.interactable != interactable && interactable)
			{
				ShortcutExtensions.DOKill(buttonLineSprite);
				DOTweenModuleUI.DOColor(buttonLineSprite, Color.white, 0.1f).OnComplete(delegate
				{
					text.text = ((localizationKey != null) ? localizationService.Reference.GetString(localizationKey) : "");
					// This branch only runs when interactable is true, so the line always fades to
					// lineColor here.
					DOTweenModuleUI.DOColor(buttonLineSprite, interactable ? lineColor : hiddenColor, 0.4f);
				});
				ShortcutExtensions.DOKill(buttonFillSprite);
				DOTweenModuleUI.DOColor(buttonFillSprite, Color.white, 0.1f).OnComplete(delegate
				{
					DOTweenModuleUI.DOColor(buttonFillSprite, fillColor, 0.4f);
				});
				ShortcutExtensions.DOKill(text);
				DOTweenModuleUI.DOColor(text, Color.white, 0.1f).OnComplete(delegate
				{
					DOTweenModuleUI.DOColor(text, lineColor, 0.4f);
				});
			}
			else
			{
				text.text = ((localizationKey != null) ? localizationService.Reference.GetString(localizationKey) : "");
				ShortcutExtensions.DOKill(buttonLineSprite);
				// A non-interactive state hides only the line sprite; fill and text still fade to
				// the colours passed in.
				DOTweenModuleUI.DOColor(buttonLineSprite, interactable ? lineColor : hiddenColor, 0.4f);
				ShortcutExtensions.DOKill(buttonFillSprite);
				DOTweenModuleUI.DOColor(buttonFillSprite, fillColor, 0.4f);
				ShortcutExtensions.DOKill(text);
				DOTweenModuleUI.DOColor(text, lineColor, 0.4f);
			}
			// This is set last, so the comparison at the top of ShowButton sees the previous
			// interactable value.
			button.interactable = interactable;
		}

		/// <summary>
		/// Sets the colours directly without tweens. Recording NoButton makes a later
		/// ChangeButtonState(NoButton) a no-op. button.interactable is not changed.
		/// </summary>
		private void HideButtonInstantly()
		{
			buttonState = ButtonState.NoButton;
			buttonLineSprite.color = hiddenColor;
			buttonFillSprite.color = hiddenColor;
			text.color = hiddenColor;
			text.text = "";
		}
	}
}
