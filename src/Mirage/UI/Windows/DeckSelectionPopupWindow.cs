/*
 * Shows a popup grid of the player's decks and records which one is selected. Each time the window
 * is shown, Display clears earlier placeholders, rebuilds deck buttons from the deck manager, pads
 * the grid with pooled placeholders up to gridFields, and plays an entrance tween. OnWindowShow
 * then marks the deck whose ID the game data service holds. Clicking a deck button stores that
 * deck's ID in the game data service and closes the window, and the collection button opens the
 * collection window.
 */
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Pooling;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class DeckSelectionPopupWindow : Window, IOnWindowInitialized, IOnWindowShow
	{
		[SerializeField]
		private LayoutGroup deckLayoutGroup;

		/// <summary>
		/// Total cells the grid should show; when there are fewer decks, the rest are filled with
		/// placeholders (e.g. 4 decks and 9 fields give 5 placeholders).
		/// </summary>
		[SerializeField]
		private int gridFields = 9;

		[SerializeField]
		private GameObject deckDisplayController;

		[SerializeField]
		private GameObject deckDisplayPlaceholder;

		[SerializeField]
		private TextButtonSubPrefab collectionButton;

		/// <summary>
		/// Placeholders spawned by the last Display call, kept so the next call can despawn them
		/// back to the pool before refilling.
		/// </summary>
		private List<GameObject> placeHolders = new List<GameObject>();

		private ServiceReference<IDeckManager> deckManager;

		private ServiceReference<IGameService> gameService;

		private ServiceReference<GameDataService> gameDataService;

		public void OnWindowInitialized(Window window)
		{
			collectionButton.Instance.Button.onClick.AddListener(OnCollectionButtonClick);
		}

		private void OnCollectionButtonClick()
		{
			windowService.Reference.Open(WindowID.CollectionWindow);
		}

		public void OnWindowShow()
		{
			Display();
			DeckTemplate deck = deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID);
			if (deck != null)
			{
				SelectDeck(deck);
			}
		}

		private void Display()
		{
			// Walks backwards so RemoveAt does not shift the indices still to be visited.
			for (int num = placeHolders.Count - 1; num >= 0; num--)
			{
				SimplePool.Despawn(placeHolders[num]);
				placeHolders.RemoveAt(num);
			}
			List<DeckTemplate> allDecks = deckManager.Reference.GetAllDecks();
			deckLayoutGroup.Populate<DeckTemplate, DeckButtonVisualizer>(allDecks, deckDisplayController, OnDeckButtonCreated, true);
			// Starts at the deck count, so no placeholders are added once the decks reach or
			// exceed gridFields.
			for (int i = allDecks.Count; i < gridFields; i++)
			{
				GameObject gameObject = SimplePool.Spawn(deckDisplayPlaceholder);
				gameObject.transform.SetParent(deckLayoutGroup.transform, false);
				placeHolders.Add(gameObject);
			}
			RectTransform component = GetComponent<RectTransform>();
			// Both tweens use From, so the window starts 5 units lower and at zero scale, then
			// animates back to its laid-out position and size.
			component.DOMove(base.transform.position + Vector3.up * -5f, 0.35f, false).From();
			component.DOScale(Vector2.zero, 0.25f).SetEase(Ease.OutBack).SetDelay(0.1f)
				.From();
		}

		private void OnDeckButtonCreated(DeckButtonVisualizer deckButtonDisplayController)
		{
			deckButtonDisplayController.OnDeckSelectedEvent += OnDeckButtonSelected;
		}

		private void OnDeckButtonSelected(DeckTemplate deck)
		{
			SelectDeck(deck);
			windowService.Reference.Close(ID);
		}

		private void SelectDeck(DeckTemplate deck)
		{
			gameDataService.Reference.SelectedDeckID = deck.DeckId;
			// Calls SetSelected on every deck button child; placeholders have no
			// DeckButtonVisualizer and are skipped by the null check.
			for (int i = 0; i < deckLayoutGroup.transform.childCount; i++)
			{
				DeckButtonVisualizer component = deckLayoutGroup.transform.GetChild(i).GetComponent<DeckButtonVisualizer>();
				if (component != null)
				{
					component.SetSelected();
				}
			}
		}
	}
}
