/*
 * Carries an event type and an optional JSON payload. The JSON-only constructor marks the event as
 * MESSAGE, and ToString shows both for logs.
 */
using UnityEngine;

namespace Obbetro
{
	public class ObbetroEvent
	{
		public ObbetroEventType type { get; set; }
		public JSONObject data { get; set; }

		public ObbetroEvent(ObbetroEventType type) : this(type, null) 
		{
		}

		public ObbetroEvent(ObbetroEventType type, JSONObject data)
		{
			this.type = type;
			this.data = data;
		}

		public ObbetroEvent(JSONObject data)
		{
			this.type = ObbetroEventType.MESSAGE;
			this.data = data;
		}

		public override string ToString()
		{
			return string.Format("[ObbetroEvent: name={0}, data={1}]", type, data);
		}
	}
}
