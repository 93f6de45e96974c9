/*
 * Resume data for a match in progress: its id, current options, full state and turn deadline.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveMatchResume : ReceiveMatchMessage
	{
		public string matchId;
		public OptionsData options;
		public MatchStateData matchState;
		public ulong turnEndsAt;
	}
}
