/*
 * Connection and traffic event kinds, counting up from CONNECT at zero.
 */
namespace Obbetro
{
	public enum ObbetroEventType
	{
		CONNECT,
		DISCONNECT,
		OPEN,
		CLOSE,
		MESSAGE,
		ERROR,
		RECONNECT_END,
		PING,
		HANDSHAKE_ERR,
		PONG,
		EMIT,
		TIMESTAMP,
		PACKET_EXPIRED
	}
}
