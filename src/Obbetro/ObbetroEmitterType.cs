/*
 * Emitter channels: INCOMING at zero and ACK at one.
 */
namespace Obbetro
{
	public enum ObbetroEmitterType
	{
		INCOMING,
		ACK
	}
}
