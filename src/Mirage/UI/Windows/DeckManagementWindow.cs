/*
 * Lists the player's decks as buttons in a grid and fills the empty slots with pooled
 * placeholders, keeping one slot for the create button. Choosing a deck stores it as the selected
 * deck and opens the deck editor on it. Back reopens the editor with the stored selected deck.
 * While the window is shown, a change to the deck data rebuilds the grid. The handler is added
 * when the window is shown and removed when it is hidden.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
	/// <summary>
	/// Manage player decks - display, select, create.
	/// </summary>
	public class DeckManagementWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnWindowHide, IOnBackButtonPressed
	{
		[SerializeField][Tooltip("How many deck slots can be displayed.")]
		private int gridFields = 9;

		[SerializeField] 
		private LayoutGroup deckLayoutGroup;
		[SerializeField] 
		private GameObject deckDisplayController;
		[SerializeField]
		private GameObject deckDisplayPlaceholder;
		[SerializeField] 
		private TextButtonSubPrefab backButton;
		[SerializeField] 
		private Button createDeckButton;

		private List<GameObject> placeHolders = new List<GameObject>();
		
		private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
		private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
		private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();

		public void OnWindowInitialized(Window window)
		{
			backButton.Instance.Button.onClick.AddListener(OnBackButtonClicked);
			createDeckButton.onClick.AddListener(OnCreateDeckButtonClicked);
		}

		private void OnBackButtonClicked()
		{
			DeckEditWindow.Show(deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID));
		}
		
		private void OnCreateDeckButtonClicked()
		{
			windowService.Reference.Open(WindowID.DeckCreationWindow);
		}

		public void OnWindowShow()
		{
			Display();
			// Subscribed after the first build; OnWindowHide removes it so a hidden window does
			// not rebuild.
			deckManager.Reference.OnDeckDataChanged += Display;
		}

		private void Display()
		{
			var decks = deckManager.Reference.GetAllDecks();

			// Placeholders from the last build go back to the pool. The loop runs backward so
			// removing entries does not skip any.
			for (var i = placeHolders.Count - 1; i >= 0; i--)
			{
				placeHolders[i].Despawn();
				placeHolders.RemoveAt(i);
			}
			
			deckLayoutGroup.Populate<DeckTemplate, DeckButtonVisualizer>(decks, deckDisplayController, OnDeckButtonCreated, true);
			// Keeps the create button after the deck buttons.
			createDeckButton.transform.SetAsLastSibling();

			// Starting at the deck count plus one leaves one slot for the create button. With 9
			// fields and 3 decks, i runs from 4 to 8: 3 decks, 1 button and 5 placeholders.
			for (var i = decks.Count + 1; i < gridFields; i++)
			{
				var placeholder = deckDisplayPlaceholder.Spawn();
				placeholder.transform.SetParent(deckLayoutGroup.transform, false);
				placeHolders.Add(placeholder);
			}

			// The create button hides at 9 decks; this fixed 9 is separate from gridFields.
			createDeckButton.gameObject.SetActive(decks.Count < 9);
		}

		private void OnDeckButtonCreated(DeckButtonVisualizer deckButtonDisplayController)
		{
			deckButtonDisplayController.OnDeckSelectedEvent += OnDeckButtonSelected;
		}
		
		private void OnDeckButtonSelected(DeckTemplate deck)
		{
			// The deck is stored as selected first, so the editor's fallback and this window's
			// back button use the same id.
			SelectDeck(deck);
			DeckEditWindow.Show(deck);
		}

		private void SelectDeck(DeckTemplate deck)
		{
			gameDataService.Reference.SelectedDeckID = deck.DeckId;
		}
		
		public void OnWindowHide()
		{
			deckManager.Reference.OnDeckDataChanged -= Display;
		}
		
		public void OnBackButtonPressed()
		{
			backButton.Instance.Button.onClick.Invoke();
		}
	}
}
