/*
 * End-of-match summary: a winner flag, an end reason, the rewards received, per-player details
 * keyed by string, and quest values.
 */
using System.Collections.Generic;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class MatchResultsData
	{
		public bool winner;
		public ReasonType reason;
		public ReceivedRewardsData rewards;
		public Dictionary<string, OldPlayerData> players;
		public int[] quests;
	}
}
