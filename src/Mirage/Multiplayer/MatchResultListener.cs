/*
 * Parses a match-result socket message into MatchResultData. MessageDataUtility parses the game
 * results and the options, and the message's echo value is kept. Whether matchResults is present
 * decides if the match counts as finished.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
	/// <summary>
	/// Read-only snapshot of one match-result message, with every value set in the constructor and
	/// all setters private.
	/// </summary>
	public class MatchResultData
	{
		public Options Options { get; private set; }

		public List<GameResult> GameResults { get; private set; }

		public bool DidMatchFinish { get; private set; }

		public ReasonType FinishReason { get; private set; }

		public string RequestId { get; private set; }

		public MatchResultData(Options options, List<GameResult> gameResults, bool matchFinished, ReasonType reasonType, string requestId)
		{
			Options = options;
			GameResults = gameResults;
			DidMatchFinish = matchFinished;
			RequestId = requestId;
			FinishReason = reasonType;
		}
	}
	public class MatchResultListener : ServerMessageListener<MessageReceiveMatchResult, MatchResultData>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.MATCH_RESULT;

		protected override bool ParseMessage(MessageReceiveMatchResult message, out MatchResultData matchResultData)
		{
			List<GameResult> gameResults = MessageDataUtility.ParseGameResultData(message.gameResults);
			Options optionsData = MessageDataUtility.ParseOptionsData(message.options);
			// A message without matchResults is treated as one in which the match has not
			// finished.
			bool finishedMatch = message.matchResults != null;
			// With no matchResults, Default stands in as the reason, so check DidMatchFinish
			// before trusting FinishReason.
			ReasonType reasonType = (finishedMatch ? message.matchResults.reason : ReasonType.Default);
			// The message's echo value is stored as RequestId.
			matchResultData = new MatchResultData(optionsData, gameResults, finishedMatch, reasonType, message.echo);
			return true;
		}
	}
}
