/*
 * Plain data for a board: its width, height and tile states.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData {
	public class BoardState {
		public int width;
		public int height;
		public List<TileState> tiles;
	}
}
