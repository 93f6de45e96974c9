/*
 * Reads turn timing from the same MATCH_RESULT message that MatchResultListener handles, returning
 * when the current turn ends and whose turn it is.
 */
using System;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
	public class MatchTimerListener : ServerMessageListener<MessageReceiveMatchResult, DateTime, string>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.MATCH_RESULT;

		protected override bool ParseMessage(MessageReceiveMatchResult message, out DateTime turnEndsStamp, out string activePlayerId)
		{
			IGameService gameService = Pelsara.Framework.Core.ServiceLocator.Service<IGameService>.Instance;
			// Without a match state in the game service there is no player to name, so the message
			// is rejected with default outputs.
			if (gameService.MatchState == null)
			{
				turnEndsStamp = default(DateTime);
				activePlayerId = null;
				return false;
			}
			// A turnEndsAt of zero leaves the stamp at DateTime tick 0; any other value is
			// converted from a Unix timestamp.
			turnEndsStamp = new DateTime(0L);
			if (message.turnEndsAt != 0L)
			{
				turnEndsStamp = DateTimeExtensions.FromUnixTimestamp(message.turnEndsAt);
			}
			// A message that carries options names the local player as active, and one without
			// options names the remote player.
			activePlayerId = ((message.options == null) ? gameService.RemotePlayer.Id : gameService.LocalPlayer.Id);
			return true;
		}
	}
}
