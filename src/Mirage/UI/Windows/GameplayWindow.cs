/*
 * Holds the in-game overlay with the concede and options buttons. At initialization it wires the
 * buttons, opens itself whenever the gameplay state is entered, and subscribes to game
 * initialization. Each initialized game turns off screen sleep, disables concede, hides the canvas
 * and listens for start, resume and end results. A start or resume fades the overlay in after 3.2
 * seconds; only then does the result queue continue and both buttons become enabled. Game end
 * closes the options window and this one.
 */
using System;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class GameplayWindow : Window, IOnWindowInitialized, IOnBackButtonPressed
	{
		[SerializeField]
		private CanvasGroup canvasGroup;

		[SerializeField]
		private TextButtonSubPrefab concedeButton;

		[SerializeField]
		private TextButtonSubPrefab optionsButton;

		private ServiceReference<GameStateMachine> gameStateMachine;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<ILocalizationService> localization;

		public void OnWindowInitialized(Window window)
		{
			concedeButton.Instance.Button.onClick.AddListener(delegate
			{
				// Runs only when the confirmation popup's first button is pressed: forfeits the
				// game, shows its status and blocks further concedes.
				Action callback = delegate
				{
					StatusWindow.Show(gameService.Reference.ForfeitGame(), false, 3f, true);
					concedeButton.Instance.Button.interactable = false;
				};
				InfoPopupConfigItem.ConcedeConfirmation.Data.OverrideButton1Callback(callback).Show();
			});
			optionsButton.Instance.Button.onClick.AddListener(delegate
			{
				windowService.Reference.Open(WindowID.GameplayOptionsWindow);
			});
			gameStateMachine.Reference.GetState<GameplayState>().OnEnterEvent += delegate
			{
				windowService.Reference.Open(WindowID.GameplayWindow);
			};
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
		}

		private void OnGameInitialized()
		{
			// -1 keeps the screen from dimming during play.
			Screen.sleepTimeout = -1;
			concedeButton.Instance.Button.interactable = false;
			GameResultQueue gameResultQueue = gameService.Reference.GameResultQueue;
			gameResultQueue.AddResultListener<GameStarted>(OnGameStarted);
			gameResultQueue.AddResultListener<GameResumed>(OnGameStarted);
			gameResultQueue.AddResultListener<GameEnded>(OnGameEnded);
			canvasGroup.alpha = 0f;
		}

		private void OnGameStarted(GameResult gameResult, Action finishResult)
		{
			Sequence s = DOTween.Sequence();
			s.AppendInterval(3.2f);
			s.Append(canvasGroup.DOFade(1f, 0.5f));
			s.Play().OnComplete(delegate
			{
				finishResult();
				concedeButton.Instance.Button.interactable = true;
				optionsButton.Instance.Button.interactable = true;
			});
		}

		private void OnGameEnded(GameEnded gameResult)
		{
			windowService.Reference.Close(WindowID.GameplayOptionsWindow);
			Close();
		}

		public void OnBackButtonPressed()
		{
			// Back acts like pressing concede, so it is ignored until the start fade has enabled
			// the button.
			if (concedeButton.Instance.Button.interactable)
			{
				concedeButton.Instance.Button.onClick.Invoke();
			}
		}
	}
}
