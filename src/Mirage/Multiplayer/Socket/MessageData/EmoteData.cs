/*
 * Carries a single emote identifier as a string.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class EmoteData
	{
		public string emote;
	}
}
