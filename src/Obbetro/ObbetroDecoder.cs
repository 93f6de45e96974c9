/*
 * Turns received text into an ObbetroPacket with its type, raw text and, if the text parses,
 * JSONData; parse failures are logged, not thrown.
 */
using System;
using UnityEngine;
using WebSocketSharp;

namespace Obbetro
{
	public class ObbetroDecoder
	{
		public ObbetroPacket Decode(MessageEventArgs e)
		{
			return Decode(e.Data);
		}

		public ObbetroPacket Decode(string data)
		{
			ObbetroPacket packet = new ObbetroPacket();
			Debug.LogFormat("received [{0}]", data);
			packet.ObbetroPacketType = ObbetroPacketTypeParser.Parse(data);
			packet.RawData = data;
			try
			{
				packet.JSONData = new JSONObject(data);
			}
			catch(Exception e)
			{
				Debug.LogWarningFormat("Error parsing JSON {0}", e.Message);
			}
			return packet;
		}

	}
}
