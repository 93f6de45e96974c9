/*
 * Classifies received text by the marker strings it contains anywhere, not only at the start. PONG
 * is tested first, then PING, ID and CLOSE, so text holding both ping and pong markers counts as
 * PONG; text with none is DATA.
 */
using System;

namespace Obbetro
{
	public static class ObbetroPacketTypeParser
	{
		public static readonly String CLOSE = "obbetro::server::close";
		public static readonly String PING = "obbetro::ping::";
		public static readonly String PONG = "obbetro::pong::";
		public static readonly String ID = "obbetro::id::";

		public static ObbetroPacketType Parse(string data)
		{
			if(data.IndexOf(PONG) >= 0)
				return ObbetroPacketType.PONG;
			else if (data.IndexOf(PING) >= 0)
				return ObbetroPacketType.PING;
			else if (data.IndexOf(ID) >= 0)
				return ObbetroPacketType.ID;
			else if (data.IndexOf(CLOSE) >= 0)
				return ObbetroPacketType.CLOSE;
			else
				return ObbetroPacketType.DATA;
		}
	}
}
