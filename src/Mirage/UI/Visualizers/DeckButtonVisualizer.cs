/*
 * Shows a deck template as a selectable button. The label and background come from the deck, with
 * smallVisuals choosing the kingdom's small or regular sprite. A selection marker appears when the
 * game data's selected deck id matches. Clicking raises OnDeckSelectedEvent with the deck. The
 * optional remove button appears only while more than one deck exists and opens a confirmation
 * whose first button removes the deck. Initialize and Reset clear listeners so handlers do not
 * stack.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.SubPrefab;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Widgets.Popups;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Pelsara.Mirage.UI.Visualizers
{
	public class DeckButtonVisualizer : DataVisualizer<DeckTemplate>
	{
		private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
		
		[SerializeField]
		private bool smallVisuals;

		[SerializeField]
		private Button deckButton;

		[SerializeField]
		private TextMeshProUGUI deckNameLabel;

		[SerializeField]
		private Image deckBackground;

		[SerializeField]
		private Button removeButton;

		[SerializeField]
		private GameObject selectionObject;

		private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();

		public event Action<DeckTemplate> OnDeckSelectedEvent;
		

		/// <summary>
		/// Public so callers can refresh the marker when the selection changes; a null Item hides
		/// it.
		/// </summary>
		public void SetSelected () {
			selectionObject.gameObject.SetActive(Item != null && gameDataService.Reference.SelectedDeckID == Item.DeckId);
		}

		protected override void OnInitialize(DeckTemplate deckTemplate)
		{
			deckButton.onClick.RemoveAllListeners();
			deckButton.onClick.AddListener(DispatchOnDeckButton);
			if(removeButton != null) {
				// Visibility is decided at initialize only and is not refreshed on display.
				removeButton.gameObject.SetActive(deckManager.Reference.DeckAmount > 1);
				removeButton.onClick.RemoveAllListeners();
				removeButton.onClick.AddListener(RemoveClicked);
			}
		}

		private void RemoveClicked () {
			// The lambda reads Item when the confirmation button is pressed, not when the popup
			// opens.
			InfoPopupConfigItem.RemoveDeckConfirmation.Data.OverrideButton1Callback(
				() => deckManager.Reference.RemoveDeck(Item)).Show();
		}

		private void SetDeckVisual()
		{
			deckBackground.sprite = smallVisuals ? Item.Kingdom.GetVisuals().SmallDeckSprite.Get() : Item.Kingdom.GetVisuals().DeckSprite.Get();
		}

		private void DispatchOnDeckButton()
		{
			if (OnDeckSelectedEvent != null)
			{
				OnDeckSelectedEvent(Item);
			}
		}

		protected override void OnDisplay()
		{
			// With a null Item the previous label and sprite stay as they were.
			if (Item != null)
			{
				deckNameLabel.text = Item.Name;
				SetDeckVisual();
			}
			SetSelected();
		}

		protected override void OnReset()
		{
			deckButton.onClick.RemoveAllListeners();
			if(removeButton != null) {
				removeButton.onClick.RemoveAllListeners();
			}
			OnDeckSelectedEvent = null;
		}
	}
}
