/*
 * Match-end message with the turn deadline, options, a game results list and the final summary,
 * plus the inherited echo field.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveMatchResult : ReceiveMatchMessage
	{
		public ulong turnEndsAt;
		public OptionsData options;
		public GameResultListData gameResults;
		public MatchResultsData matchResults;
	}
}
