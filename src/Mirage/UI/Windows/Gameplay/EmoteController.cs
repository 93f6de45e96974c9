/*
 * Runs the emote picker for multiplayer matches. At game start the open button is shown only when
 * a deck is selected and the game is not single-player, and the layout group is filled with one
 * EmoteVisualizer per emote of that deck's kingdom. Opening fades the picker in. On non-desktop
 * platforms a routine then closes it after any mouse release, unless the press began on an emote
 * item or the mute toggle (pointerDownOnItem). Choosing an emote sends it to the match and shows
 * it locally through EmoteDisplay. The open button stays disabled until that display calls back.
 * The mute toggle starts or stops the EmoteListener.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class EmoteController : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private float canvasInActiveAlpha;

		[SerializeField]
		private float canvasActiveAlpha = 1f;

		[SerializeField]
		private LayoutGroup emoteLayoutGroup;

		[SerializeField]
		private GameObject emoteDisplayItemPrefab;

		[SerializeField]
		private Button windowOpenButton;

		[SerializeField]
		private CanvasGroup windowCanvasGroup;

		[SerializeField]
		private EmoteDisplay localEmoteDisplay;

		[SerializeField]
		private EmoteListener remoteListener;

		[SerializeField]
		private Toggle muteToggle;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<MultiplayerService> multiplayerService;

		private ServiceReference<IDeckManager> deckManager;

		private ServiceReference<GameDataService> gameDataService;

		private ServiceReference<PlatformService> platformService;

		/// <summary>
		/// Both are fetched once in OnWindowInitialized and may be null; OnEmoteItemClicked checks
		/// before using them.
		/// </summary>
		private AnimateOnOffScreen displayComponent;

		private AnimateOnOffScreen buttonComponent;

		private Routine windowCloseUpdateRoutine;

		/// <summary>
		/// Set by item pointer-down and by the mute toggle, and cleared by item pointer-up and
		/// after each delayed close check.
		/// </summary>
		private bool pointerDownOnItem;

		public void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
			windowOpenButton.onClick.AddListener(OnEmoteWindowOpen);
			// The picker starts faded, inactive and non-interactive; OnEmoteWindowOpen uses
			// activeSelf being false as its "closed" test.
			windowCanvasGroup.alpha = canvasInActiveAlpha;
			windowCanvasGroup.gameObject.SetActive(value: false);
			windowCanvasGroup.interactable = false;
			muteToggle.onValueChanged.AddListener(OnMuteToggled);
			displayComponent = GetComponent<AnimateOnOffScreen>();
			buttonComponent = windowOpenButton.GetComponent<AnimateOnOffScreen>();
		}

		private void OnDestroy()
		{
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
		}

		private void OnGameInitialized()
		{
			DeckTemplate deck = deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID);
			if (deck == null || gameService.Reference.IsSinglePlayer)
			{
				windowOpenButton.gameObject.SetActive(value: false);
				return;
			}
			windowOpenButton.gameObject.SetActive(value: true);
			// Only emotes whose Kingdom matches the selected deck's kingdom are offered.
			List<EmoteVisualsDataItem> list = (from data in Enum<EmoteVisualsDataItem>.Values
				where data.Kingdom == deck.Kingdom
				select data).ToList();
			// Unmuting at each game start also fires onValueChanged if the toggle was on, which
			// restarts the remote listener.
			muteToggle.isOn = false;
			emoteLayoutGroup.Populate<EmoteVisualsDataItem, EmoteVisualizer>(list, emoteDisplayItemPrefab, OnEmoteItemCreated, false);
		}

		private void OnGameTerminated()
		{
			emoteLayoutGroup.Clear<EmoteVisualsDataItem, EmoteVisualizer>(OnEmoteItemRemoved);
		}

		private void OnEmoteItemCreated(EmoteVisualizer emoteVisualizer)
		{
			// The lambda captures this item; OnEmoteItemRemoved drops it with RemoveAllListeners.
			emoteVisualizer.Button.onClick.AddListener(delegate
			{
				OnEmoteItemClicked(emoteVisualizer);
			});
			emoteVisualizer.OnPointerDownEvent += OnEmoteItemPointerDown;
			emoteVisualizer.OnPointerUpEvent += OnEmoteItemPointerUp;
		}

		private void OnEmoteItemRemoved(EmoteVisualizer emoteVisualizer)
		{
			emoteVisualizer.Button.onClick.RemoveAllListeners();
			emoteVisualizer.OnPointerDownEvent -= OnEmoteItemPointerDown;
			emoteVisualizer.OnPointerUpEvent -= OnEmoteItemPointerUp;
		}

		private void OnEmoteWindowOpen()
		{
			// A second press while the picker is active does nothing, so only one close routine
			// runs.
			if (!windowCanvasGroup.gameObject.activeSelf)
			{
				windowCanvasGroup.gameObject.SetActive(value: true);
				windowCanvasGroup.interactable = true;
				windowCanvasGroup.DOFade(canvasActiveAlpha, 0.2f);
				if (!platformService.Reference.IsDesktop)
				{
					windowCloseUpdateRoutine = Routine.Start(WindowCloseUpdate());
				}
			}
		}

		private IEnumerator WindowCloseUpdate()
		{
			// The first frame is skipped so that the mouse release of the click that opened the
			// picker does not close it again.
			yield return null;
			while (true)
			{
				if (Input.GetMouseButtonUp(0))
				{
					// Each release schedules its own check three frames later. The delay gives
					// item pointer events and the mute toggle time to set pointerDownOnItem before
					// the close decision is made.
					Routine.WaitForNumberOfFrames(3, delegate
					{
						if (!pointerDownOnItem)
						{
							CloseEmoteWindow();
						}
						pointerDownOnItem = false;
					});
				}
				yield return null;
			}
		}

		private void CloseEmoteWindow()
		{
			windowCanvasGroup.interactable = false;
			windowCanvasGroup.DOFade(canvasInActiveAlpha, 0.2f).OnComplete(delegate
			{
				windowCanvasGroup.gameObject.SetActive(value: false);
			});
			// Stops the release watcher so that no further close checks are scheduled.
			windowCloseUpdateRoutine.Kill();
		}

		private void OnEmoteItemPointerDown(PointerEventData eventData)
		{
			pointerDownOnItem = true;
		}

		private void OnEmoteItemPointerUp(PointerEventData obj)
		{
			pointerDownOnItem = false;
		}

		private void OnEmoteItemClicked(EmoteVisualizer emoteVisualizer)
		{
			// Re-enabled by the onFinished callback that EmoteDisplay runs once the bubble has
			// scaled in.
			windowOpenButton.interactable = false;
			multiplayerService.Reference.SendEmote(gameService.Reference.CurrentMatchId, emoteVisualizer.Item.name);
			localEmoteDisplay.ShowEmote(emoteVisualizer.Item, delegate
			{
				windowOpenButton.interactable = true;
			});
			CloseEmoteWindow();
			if (displayComponent != null)
			{
				displayComponent.AnimateToOffScreen(false);
			}
			if (buttonComponent != null)
			{
				buttonComponent.AnimateToOnScreen(false);
			}
		}

		private void OnMuteToggled(bool mute)
		{
			// Marks the toggle press like an item press, so the delayed close check keeps the
			// picker open.
			pointerDownOnItem = true;
			if (mute)
			{
				remoteListener.StopListening();
			}
			else
			{
				remoteListener.StartListening();
			}
		}
	}
}
