using System;
using UnityEngine;
using WebSocketSharp;

#if (UNITY_WEBGL)
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Pangaea.Client;
#endif

namespace Obbetro
{
	public class ObbetroPacket
	{
		public static int PacketCounter = 0;
		public ObbetroPacketType ObbetroPacketType;
		public JSONObject JSONData;
		public String RawData;
		public string channel = "data";
		int packetId = 0;
		DateTime expiryTime = DateTime.MinValue;

		public int PacketId {
			get{return packetId;}
			set {
				packetId = value;
				if (JSONData != null)
					JSONData.SetField("id", value);
			}
		}

		public bool IsExpired
		{
			get{return !(expiryTime == DateTime.MinValue) && DateTime.Now > expiryTime;}
		}

		public ObbetroPacket() {}
		public ObbetroPacket(DateTime expireAt) : this() { expiryTime = expireAt; }
		public ObbetroPacket(string rawData, DateTime expireAt) : this(expireAt) { RawData = rawData; }
		public ObbetroPacket(JSONObject json, DateTime expireAt) : this(expireAt) { JSONData = json; }
		public ObbetroPacket(string channel, JSONObject json, DateTime expireAt) : this(expireAt) { this.channel = channel; JSONData = json; }
	}
}
