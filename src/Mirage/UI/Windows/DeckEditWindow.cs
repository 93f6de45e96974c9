/*
 * Edits one deck template in place. Cards are added by a desktop left click or by dragging them
 * from the collection panel into the deck area, and removed by dragging deck cards back over the
 * collection area. Show or OnWindowShow picks the deck and copies its card ids as a baseline.
 * Leaving through cancel, back, select-deck or create-deck goes through SaveAndSwitchWindow, which
 * compares the deck against that baseline. An unchanged deck just navigates, an incomplete changed
 * deck asks whether to discard, and a full changed deck is saved through the deck manager. The
 * drag pointer reports moves, which toggle the drop highlights, and the drop, which picks one of
 * four outcomes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Widgets.Popups;
using Pelsara.Mirage.UI.Windows.Collection;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Pelsara.Mirage.UI.Windows
{
	/// <summary>
	/// Edit a deck.
	/// </summary>
	public class DeckEditWindow : Window, IOnWindowShow, IOnWindowHide, IOnWindowInitialized, IOnWindowFocus, IOnBackButtonPressed
	{
		public DeckEditCollectionPanel CardsPanel => cardsPanel;
		public DeckEditDragPointer Pointer => pointer;
		public DeckTemplate SelectedDeck => selectedDeck;

		/// <summary>
		/// True once the deck holds at least the configured deck size; OnCardDrop will not put a
		/// collection card into a full deck.
		/// </summary>
		public bool IsFull => selectedDeck.Count >= GeneralConfig.GetDeckSize();

		[SerializeField] 
		private DeckEditCollectionPanel cardsPanel;
		[SerializeField] 
		private ConstructDeckPanel constructDeckPanel;
		[SerializeField]
		private DeckEditDragPointer pointer;
		[SerializeField] 
		private DeckEditHighlight collectionDropHighLight;
		[SerializeField] 
		private DeckEditHighlight deckDropHighLight;
		/// <summary>
		/// Used only off desktop: a pointer whose height, as a fraction of the screen height, is
		/// above this value counts as over the collection.
		/// </summary>
		[SerializeField] 
		private float deckCollectionBorder = 0.4f;
		/// <summary>
		/// Used only on desktop: a pointer whose distance from the right screen edge, as a fraction
		/// of the width, is above this value counts as over the collection.
		/// </summary>
		[SerializeField] 
		private float deckCollectionBorderVertical = 0.2f;
		[SerializeField] 
		private TextButtonSubPrefab cancelButton;
		[SerializeField]
		private Button selectDeckButton;
		[SerializeField]
		private Button createDeckButton;	
		[SerializeField]
		private TextButtonSubPrefab collectionButton;    
		[SerializeField]
		private TMP_InputField nameField;
		[SerializeField]
		private AudioGroup dropConfirmAudio;
		[SerializeField] 
		private AudioGroup dropFailedAudio;
		
		private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
		private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
		private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
		private ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();
		/// <summary>
		/// Deck name before the latest rename; an empty value means no rename. Discarding restores
		/// it, and DeckChanged reads it.
		/// </summary>
		private string oldDeckName = "";
		private DeckTemplate selectedDeck;
		[SerializeField]
		private GameObject saveOverlay;
		/// <summary>
		/// Card ids the deck had when it was picked; the baseline for DeckChanged and what a
		/// discard copies back.
		/// </summary>
		private List<string> cardIdsForChangeCheck;
		private Canvas rootCanvas;

		/// <summary>
		/// Global function to open this window with the given deck.
		/// </summary>
		public static void Show(DeckTemplate deckTemplate)
		{
			var windowManager = new ServiceReference<IWindowService>().Reference;

			// Stops a second open while this window has focus, which would replace the deck and
			// baseline mid-edit.
			if (windowManager.FocussedWindow.ID == WindowID.DeckEditWindow)
			{
				Debug.LogError("DeckEditWindow attempting to open itself twice");
				return;
			}
			
			DeckEditWindow window = windowManager.GetWindow<DeckEditWindow>();

			var focussedWindow = windowManager.FocussedWindow;
			// Coming from the main menu, the currently edited deck (if any) is saved or discarded
			// before the new one is loaded.
			if (focussedWindow.ID == WindowID.MainMenuWindow && window.selectedDeck != null)
			{
				window.SaveAndSwitchWindow(focussedWindow.ID);
			}
			
			// The collection panel is reset only for a different deck, so reopening the same deck
			// keeps the panel as it was.
			if (window.selectedDeck != deckTemplate)
			{
				window.cardsPanel.Reset();
			}
			
			window.selectedDeck = deckTemplate;
			// A separate list, so AddCard and RemoveCard on the deck do not move the baseline.
			window.cardIdsForChangeCheck = new List<string>(deckTemplate.CardIds);
			window.Open();
		}
		
		public void OnWindowInitialized(Window window)
		{
			constructDeckPanel.Initialize(this);

			cancelButton.Instance.Button.onClick.AddListener(OnCancelButtonClicked);
			collectionButton.Instance.Button.onClick.AddListener(OnCollectionClicked);
			selectDeckButton.onClick.AddListener(OnSelectDeckButtonClicked);
			createDeckButton.onClick.AddListener(OnCreateDeckButtonClicked);
			nameField.onEndEdit.AddListener(UpdateDeckName);
			
			// Each card display the panel creates or removes is hooked up or unhooked here, so its
			// clicks and drags reach this window.
			cardsPanel.OnCardDisplayCreatedEvent += OnCardDisplayCreatedEvent;
			cardsPanel.OnCardDisplayRemovedEvent += OnCardDisplayRemoveEvent;

			pointer.OnCardDrag += OnCardDrag;
			pointer.OnCardDragEnd += OnCardDrop;

			// Keeps the topmost canvas above this window, not the nearest one.
			rootCanvas = GetComponentInParent<Canvas>();
			rootCanvas = rootCanvas.rootCanvas;
		}

		public void OnWindowShow()
		{
			// Reached when the window opens without Show: the deck comes from the selected deck id
			// in game data, and the "no-deck" id sends the player to deck management.
			if (selectedDeck == null)
			{
				var selectedDeck = gameData.Reference.SelectedDeckID;
				
				if (selectedDeck == "no-deck")
				{
					windowService.Reference.Open(WindowID.DeckManagementWindow);
					return;
				}
				
				this.selectedDeck = deckManager.Reference.GetDeck(selectedDeck);
				cardIdsForChangeCheck = new List<string>(this.selectedDeck.CardIds);
			}

			nameField.text = selectedDeck.Name;
			// The select-deck button shows when there are several decks or the first deck is not
			// this one. With a single deck that is the one being edited, the create button shows
			// in its place.
			var showSelectScreen = deckManager.Reference.DeckAmount > 1 ||
			                       !(deckManager.Reference.GetAllDecks()[0] == selectedDeck);
			selectDeckButton.gameObject.SetActive(showSelectScreen);
			createDeckButton.gameObject.SetActive(!showSelectScreen);

			// A kingdom of None means the panel has no kingdom yet; only a switch between two real
			// kingdoms resets it.
			if (cardsPanel.Kingdom != Kingdom.None && cardsPanel.Kingdom != selectedDeck.Kingdom)
			{
				cardsPanel.Reset();
			}

			cardsPanel.Kingdom = selectedDeck.Kingdom;

			constructDeckPanel.Display(selectedDeck);
			// Clears an overlay that an earlier save may have left on.
			saveOverlay.SetActive(false);
		}

		private void SaveAndSwitchWindow(WindowID to)
		{
			// An unchanged deck only becomes the selected deck before the window switches.
			if (!DeckChanged())
			{
				gameData.Reference.SelectedDeckID = selectedDeck.DeckId;
				windowService.Reference.Open(to);
				return;
			}
			
			// DeckChanged reports every deck under the deck size as changed, so every incomplete
			// deck ends up here and can only be discarded.
			if (selectedDeck.Count != GeneralConfig.GetDeckSize())
			{
				// Discard copies the baseline ids back into the same list and restores any earlier
				// name. Clearing selectedDeck makes the next OnWindowShow load from game data.
				Action action = () =>
				{
					selectedDeck.CardIds.Clear();
					selectedDeck.CardIds.AddRange(cardIdsForChangeCheck);

					if (!string.IsNullOrEmpty(oldDeckName))
					{
						selectedDeck.Name = oldDeckName;				
					}
					oldDeckName = "";
					selectedDeck = null;
					windowService.Reference.Open(to);
				};
				
				// Closing the popup reopens this window with the edits still in place.
				Action closeButtonCallback = () => { windowService.Reference.Open(this); };
				
				var infoPopup = InfoPopupConfigItem.DeckDiscardConfirmation.Data.OverrideButton1Callback(action).AppendCloseButtonCallback(closeButtonCallback);
				infoPopup.Show();
			}
			else
			{
				// The overlay stays until the save callback runs; it is hidden again in
				// OnWindowShow.
				saveOverlay.SetActive(true);
				
				deckManager.Reference.SaveDeck(selectedDeck, id =>
				{
					// The id the save returns is stored as the selected deck before state is
					// cleared and quests are refreshed.
					gameData.Reference.SelectedDeckID = id;
					windowService.Reference.Open(to);
					selectedDeck = null;
					oldDeckName = "";
					Service<QuestService>.Instance.RefreshQuests();
				});
			}
		}

		private void OnSelectDeckButtonClicked()
		{
			SaveAndSwitchWindow(WindowID.DeckManagementWindow);
		}

		private void OnCreateDeckButtonClicked()
		{
			SaveAndSwitchWindow(WindowID.DeckCreationWindow);
		}
		
		private void OnCollectionClicked()
		{
			windowService.Reference.Open(WindowID.CollectionWindow);
			
		}


		private void UpdateDeckName(string name)
		{
			// An empty or unchanged name puts the current deck name back into the field, so no
			// rename is recorded.
			if (name == selectedDeck.Name || string.IsNullOrEmpty(name))
			{
				nameField.text = selectedDeck.Name;
				return;
			}
			
			oldDeckName = selectedDeck.Name;
			selectedDeck.Name = nameField.text;
		}

		/// <summary>
		/// Deletes the deck through the deck manager and opens deck management.
		/// </summary>
		private void RemoveDeck()
		{
			deckManager.Reference.RemoveDeck(selectedDeck);
			windowService.Reference.Open(WindowID.DeckManagementWindow);
		}

		public enum Directions
		{
			Horizontal,
			Vertical
		}


		#region Cards Panel

		/// <summary>
		/// Each collection card gets the deck so it can show whether it is already in it.
		/// </summary>
		private void OnCardDisplayCreatedEvent(DeckEditCollectionCard deckCollectionCard)
		{
			deckCollectionCard.SetDeck(selectedDeck);
			deckCollectionCard.OnCardClickedEvent += OnCollectionCardClicked;
			deckCollectionCard.OnBeginDragEvent += OnCollectionCardDrag;
		}

		private void OnCollectionCardClicked(CardVisuals cardVisuals, CollectionCard card, PointerEventData pointerEventData)
		{
			// On desktop a left click adds the card unless the deck is full or already holds the
			// card's Id, and a right click opens card info. Other platforms always open card info.
			if (platformService.Reference.IsDesktop)
			{
				switch (pointerEventData.button)
				{
					case PointerEventData.InputButton.Left:
						if (selectedDeck.Count >= GeneralConfig.GetDeckSize())
						{
							return;
						}
						
						if (selectedDeck.CardIds.Contains(card.Id))
						{
							return;
						}
						
						AddCardToDeck(card.CardId);

						var visualizer = cardsPanel.GetVisualizer(card);

						if (visualizer != null)
						{
							visualizer.SetInDeckVisuals();
						}
						
						break;
					case PointerEventData.InputButton.Right:
						CardInfoWindow.Show(card);
						break;
				}
			}
			else
			{
				CardInfoWindow.Show(card);
			}
		}
		
		private void OnCardDisplayRemoveEvent(DeckEditCollectionCard deckCollectionCard)
		{
			deckCollectionCard.OnCardClickedEvent -= OnCollectionCardClicked;
			deckCollectionCard.OnBeginDragEvent -= OnCollectionCardDrag;
		}

		#endregion

		#region Drag

		private void OnCollectionCardDrag(CardVisuals visuals, PointerEventData eventData)
		{
			// Only pointer ids -1, 0 and 1 count. In Unity's event system that admits the left
			// mouse button and the first two touches, and rejects right or middle mouse drags.
			if (Math.Abs(eventData.pointerId) > 1)
			{
				return;
			}
			
			// A duplicate is dragged while the original stays in the panel. Setting pointerDrag
			// sends the rest of the drag events to the duplicate.
			var dupe = visuals.Duplicate();
			eventData.pointerDrag = dupe.gameObject;
			
			pointer.StartDrag(dupe, eventData);
		}
		
		private void OnCardDrag(PointerEventData eventData, CardVisuals visuals)
		{
			if (Math.Abs(eventData.pointerId) > 1)
			{
				return;
			}
			
			if (PointerOverCollection(eventData))
			{
				collectionDropHighLight.Enable();
				deckDropHighLight.Disable();
			}
			else
			{
				collectionDropHighLight.Disable();
				deckDropHighLight.Enable();
			}
		}
		
		private void OnCardDrop(PointerEventData eventData, CardVisuals visuals)
		{
			var card = (CollectionCard) visuals.Item;
			// A card whose template id is already in the deck is treated as dragged from the deck
			// panel. Deck card over collection: removed. Deck card elsewhere: returned. Collection
			// card over the deck and deck not full: added. Any other case: returned to the
			// collection.
			var isDeckCard = selectedDeck.CardIds.Contains(card.CardTemplate.Id);
			var overCollection = PointerOverCollection(eventData);

			if (isDeckCard && overCollection)
			{
				DropDeckCardInCollection(card, visuals);
			}
			else if(isDeckCard)
			{
				DropDeckCardBack();
			}
			else if(!overCollection && !IsFull)
			{
				DropCollectionCardInDeck(card, visuals);
			}
			else
			{
				DropCollectionCardBack(card, visuals);
			}
			
			collectionDropHighLight.Disable();
			deckDropHighLight.Disable();
		}

		private void DropDeckCardInCollection(CollectionCard collectionCard, CardVisuals visuals)
		{
			RemoveCardFromDeck(collectionCard.CardTemplate.Id);

			if (visuals == null)
			{
				return;
			}
			
			// With a panel visualizer the card flies back into it; without one it shrinks to 0.4
			// scale over 0.2 seconds and is released after the same delay.
			var visualizer = cardsPanel.GetVisualizer(collectionCard);

			if (visualizer != null)
			{
				visualizer.ReturnCard(visuals);
			}
			else
			{
				visuals.AnimateTo(0.2f, null, null, Vector3.one * 0.4f);
				
				Routine.WaitForSeconds(0.2f, () =>
				{
					visualsManager.Reference.ReleaseCardVisuals(visuals);
				});
			}
		}

		private void DropDeckCardBack()
		{
			if (dropFailedAudio != null)
			{
				dropFailedAudio.PlayRandom();
			}
			
			// The deck panel puts its own dragged card back.
			constructDeckPanel.ReturnDraggedCard();
		}

		private void DropCollectionCardBack(CollectionCard collectionCard, CardVisuals visuals)
		{
			if (dropFailedAudio != null)
			{
				dropFailedAudio.PlayRandom();
			}
			
			if (visuals != null)
			{
				cardsPanel.GetVisualizer(collectionCard).ReturnCard(visuals);
			}
		}
		
		private void DropCollectionCardInDeck(CollectionCard collectionCard, CardVisuals visuals)
		{
			if (visuals != null)
			{
				var visualizer = cardsPanel.GetVisualizer(collectionCard);

				if (visualizer != null)
				{
					visualizer.SetInDeckVisuals();
				}
			}
			
			// Adding the card redisplays the deck panel, so the deck visualizer for this id is
			// looked up after it.
			AddCardToDeck(collectionCard.CardTemplate.Id);
			
			if (visuals != null)
			{
				var deckVisualizer = constructDeckPanel.GetDeckCardVisualizer(collectionCard.CardTemplate.Id);
				// The card flies onto its deck entry for 0.4 seconds, and the visuals are released
				// once that time has passed.
				visuals.AnimateTo(0.4f, deckVisualizer.transform, null, new Vector3(0.18f, 0.5f, 1f),
					true, CardVisuals.Size.None, 0f, Ease.OutExpo); 
				
				Routine.WaitForSeconds(0.4f, () =>
				{
					visualsManager.Reference.ReleaseCardVisuals(visuals);
				});
			}
		}

		#endregion	

		private void OnCancelButtonClicked()
		{
			// Cancel, and the back button through it, saves or discards before going to the main
			// menu.
			SaveAndSwitchWindow(WindowID.MainMenuWindow);
		}
		
		/// <summary>
		/// Checks if the deck has been changed so further handling is possible.
		/// </summary>
		private bool DeckChanged()
		{
			// No deck counts as unchanged, so SaveAndSwitchWindow just navigates.
			if (selectedDeck == null)
			{
				return false;
			}
			
			if (selectedDeck.CardIds.Count != cardIdsForChangeCheck.Count)
			{
				return true;
			}

			// A deck under the deck size counts as changed even when it matches the baseline.
			if (selectedDeck.CardIds.Count < GeneralConfig.GetDeckSize())
			{
				return true;
			}
			
			// Checks membership only, not order or copies: baseline [a, a, b] and deck [a, b, b]
			// have the same count and every id is found, so the deck counts as unchanged.
			for (int i = 0; i < selectedDeck.CardIds.Count; i++)
			{
				if (!cardIdsForChangeCheck.Contains(selectedDeck.CardIds[i]))
				{
					return true;
				}
			}

			// A rename counts only when the current name differs from the name it replaced.
			if (!string.IsNullOrEmpty(oldDeckName) && oldDeckName != selectedDeck.Name)
			{		
				return true;
			}

			return false;
		}

		private void Display()
		{
			// The first showing refreshes the filters; later focus only soft-refreshes the cards
			// already shown.
			if (!cardsPanel.IsDisplaying)
			{
				cardsPanel.RefreshFilters();
			}
			else
			{
				cardsPanel.SoftDisplay();
			}
		}
		
		public void OnWindowFocus()
		{
			Display();
		}
		
		public void OnWindowHide()
		{
			constructDeckPanel.Cleanup();
		}

		public void AddCardToDeck(string cardTemplateId)
		{
			// The confirm sound plays before the null check, so it sounds even without a deck.
			if (dropConfirmAudio != null)
			{
				dropConfirmAudio.PlayRandom();
			}
			
			if (selectedDeck == null)
			{
				return;
			}

			selectedDeck.AddCard(cardTemplateId);
			// ChangedCard is set before Display so the deck panel knows which entry changed.
			constructDeckPanel.ChangedCard = cardTemplateId;
			constructDeckPanel.Display(selectedDeck);
		}

		public void RemoveCardFromDeck(string cardTemplateId)
		{
			if (dropConfirmAudio != null)
			{
				dropConfirmAudio.PlayRandom();
			}
			
			if (selectedDeck == null)
			{
				return;
			}

			selectedDeck.RemoveCard(cardTemplateId);
			constructDeckPanel.ChangedCard = cardTemplateId;
			constructDeckPanel.Display(selectedDeck);
		}

		private bool PointerOverCollection(PointerEventData eventData)
		{
			// Without event data a drop counts as over the collection.
			if (eventData == null)
			{
				return true;
			}

			if (platformService.Reference.IsDesktop)
			{
				// Example with width 1920 and border 0.2: x = 1500 gives 1 - 0.78 = 0.22, which is
				// above 0.2, so it is over the collection. The deck area is the rightmost 20
				// percent of the screen.
				return (1 - eventData.position.x / Screen.width) > deckCollectionBorderVertical;
			}
			else
			{
				// Screen y grows upward, so with a border of 0.4 the top 60 percent is the
				// collection and the bottom 40 percent is the deck.
				return (eventData.position.y / Screen.height) > deckCollectionBorder;
			}
		}

		public void OnBackButtonPressed()
		{
			// Pressing back runs the cancel handler, which means the same save or discard step.
			cancelButton.Instance.Button.onClick.Invoke();
		}
	}
}
