/*
 * Main-menu tile for the event service's active event. Each window show loads that event into the
 * DataVisualizer base and displays it, hiding the tile when there is no active event and otherwise
 * setting the event's sprite and starting a countdown to its end.
 */
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Events;
using Pelsara.Mirage.IAP;
using Pelsara.UI.Widgets.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Framework.Localization;

namespace Pelsara.Mirage.UI.Windows.MainMenu
{
	public class EventDataDisplay : DataVisualizer<Event>, IOnWindowShow, IOnWindowInitialized, IOnWindowHide
	{
		private ServiceReference<EventService> eventService;
		private ServiceReference<ILocalizationService> localization;
		[SerializeField]
		private Image image;
		[SerializeField]
		private Button button;
		[SerializeField]
		private EventTimerDisplay timerDisplay;

		public void OnWindowInitialized(Window window)
		{
			button.AddOnClickListener(onButtonClick);
		}

		public void OnWindowShow() {
			var targetEvent = eventService.Reference.GetActiveEvent();
			Initialize(targetEvent);
			Display();
		}

		private void onButtonClick()
		{
			// Events with no shop category leave the button inert; others open the shop on that
			// category.
			if (Item.ShopCategory == ShopCategory.None) return;
			ShopWindow.Show(Item.ShopCategory);
		}

		protected override void OnDisplay()
		{
			gameObject.SetActive(Item != null);
			// With no active event, the tile is hidden and the image and timer are left untouched.
			if (Item == null) return;
			image.sprite = Item.Sprite;
			timerDisplay.StartTimer(Item.End);
		}

		public void OnWindowHide()
		{
			// Resets the timer started in OnDisplay; the next show starts it again.
			timerDisplay.Reset();
		}
	}
}
