/*
 * Handles STORE_STEAM_REQUEST server messages; parsing always succeeds and always reports true.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Shop
{
	/// <summary>
	/// Payload type with no fields; the listener never reads the message content.
	/// </summary>
	public class SteamStoreRequestData
	{
	}

	public class SteamStoreRequestListener : Multiplayer.ServerMessageListener<SteamStoreRequestData, bool>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.STORE_STEAM_REQUEST;

		protected override bool ParseMessage(SteamStoreRequestData message, out bool successfull)
		{
            successfull = true;
            return true;
		}
	}
}
