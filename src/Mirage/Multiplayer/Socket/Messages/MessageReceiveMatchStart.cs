/*
 * Opening message of a match: full state, options, initial game results and turn deadline. The
 * obsolete state field keeps the older snapshot format alongside matchState.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveMatchStart : ReceiveMatchMessage
	{
		[System.Obsolete("This state is deprecated. Please use matchState instead")]
		public OldMatchStateData state;
		public MatchStateData matchState;
		public OptionsData options;
		public GameResultListData gameResults;
		public ulong turnEndsAt;
	}
}
