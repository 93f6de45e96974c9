/*
 * Match snapshots in two shapes: the older one has fixed bottom and top players and the active
 * player's id, while the newer one has a player list, a board with pieces and generated template
 * ids.
 */
using System.Collections.Generic;
using Pelsara.Framework;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class OldMatchStateData
	{
		public string matchId;
		public string boardConfigId;
		public OldBoardData board;
		public PlayerState bottomPlayer;
		public PlayerState topPlayer;

		public string activePlayerUserid;
	}

	public class MatchStateData
	{
		public string matchId;
		public string boardConfigId;
		public BoardData board;
		public List<PlayerData> players;
		public string[] generatedTemplates;
	}
	
}
