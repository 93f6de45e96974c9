/*
 * Packet kinds; DATA is -1, so BASE is zero and ID is four.
 */
namespace Obbetro
{
	public enum ObbetroPacketType
	{
		DATA = -1,
		BASE,
		CLOSE,
		PING,
		PONG,
		ID
	}
}
