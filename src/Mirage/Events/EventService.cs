/*
 * Builds the list of timed events from server startup data and reports which one is running now.
 * Initialize must run before GetActiveEvent, which reads the list it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Events
{
	public class EventService
	{
		private List<Event> events;

		public void Initialize(ServerStartupData serverData)
		{
			// Replaced on every call, so a second Initialize drops earlier events; with no server
			// config the list stays empty and GetActiveEvent returns null.
			this.events = new List<Event>();
			if(serverData.EventConfig == null) { return; }

			foreach(var eventId in serverData.EventConfig.Keys)
			{
				// Finds the local item with the same id to get the sprite; without a match the
				// event has a null sprite.
				var config    = EventConfig.Values.FirstOrDefault(x => x.Id == eventId);
				var eventData = serverData.EventConfig[eventId];
				// The server's shopLink is one-based: shopLink 1 gives enum value 0, shopLink 3
				// gives value 2.
				this.events.Add(
					new Event
					{
						Id = eventId,
						Start = eventData.start.FromUnixTimestamp(),
						End = eventData.end.FromUnixTimestamp(),
						ShopCategory = (ShopCategory)(eventData.shopLink - 1),
						Sprite = config == null ? null : config.Sprite
					}
				);
			}
		}

		public Event GetActiveEvent()
		{
			var now = DateTime.Now;

			// Both bounds are exclusive, and if windows overlap the event added first wins.
			return this.events.FirstOrDefault(e => e.Start < now && e.End > now);
		}
	}
}
