/*
 * Rebuilds match start data when a match resumes. It parses the state and the options, then seeds
 * the result list with a GameResumed followed by a TurnStarted for the active player.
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
	public class MatchResumeListener : ServerMessageListener<MessageReceiveMatchResume, MatchStartData>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.MATCH_RESUME;

		protected override bool ParseMessage(MessageReceiveMatchResume message, out MatchStartData matchStartData)
		{
			matchStartData = null;
			// The active player is the first entry in matchState.players whose isActive is true,
			// and that player's uid starts the turn.
			matchStartData = new MatchStartData(MessageDataUtility.ParseMatchStateData(message.matchState), MessageDataUtility.ParseOptionsData(message.options), new List<GameResult>
			{
				new GameResumed(),
				new TurnStarted(message.matchState.players.Find((Socket.MessageData.PlayerData pd) => pd.isActive).uid)
			});
			return true;
		}
	}
}
