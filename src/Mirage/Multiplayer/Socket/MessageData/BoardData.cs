/*
 * Board payloads in two shapes: an older one listing full tile states, and a newer one with tile
 * strings plus a separate piece list.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class OldBoardData
	{
		public int width;
		public int height;
		public List<TileState> tiles;
	}

	public class BoardData
	{
		public int width;
		public int height;
		public List<string> tiles;
		public List<PieceData> pieces;
	}
}
