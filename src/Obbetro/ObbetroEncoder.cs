/*
 * Builds outgoing socket text. Encode sends JSONData, else RawData, else an empty string.
 * EncodeEmit wraps a packet as {id, type 0, data: [channel, payload]} and stores that text in
 * RawData, so later calls, like raw packets, return RawData unchanged.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using WebSocketSharp;

namespace Obbetro
{
	public class ObbetroEncoder
	{
		public string Encode(ObbetroPacket packet)
		{
			string data = "";
			if (packet.JSONData != null)
			{
				data = packet.JSONData.ToString();
			}
			else if (packet.RawData != null)
			{
				data = packet.RawData;
			}
			return data;
		}

		public string EncodeEmit(ObbetroPacket packet)
		{
			if (packet.RawData != null)
			{
				return packet.RawData;
			}

			JSONObject json = new JSONObject(new Dictionary<string, JSONObject> {
				{"id", JSONObject.Create(packet.PacketId)},
				{"type", JSONObject.Create(0)},
				{"data", new JSONObject(new[] {
						JSONObject.CreateStringObject(packet.channel), // evname
						packet.JSONData}) }// merge in the data
			});

			packet.RawData = json.ToString ();
			return packet.RawData;
		}
	}
}
