/*
 * One tile of the older board: grid coordinates, tile id and the object on it.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class TileState
	{
		public int x;
		public int y;
		public string tileId;
		public TileObjectState tileObject;
	}
}
