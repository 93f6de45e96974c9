/*
 * Pairs a playable card id with the tiles it may target.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class PlayOption
	{
		public string cardId;

		public List<TargetOption> tiles;
	}
}
