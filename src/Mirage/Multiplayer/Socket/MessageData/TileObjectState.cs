/*
 * Object on a tile in the older board format: type, ids, controller, level and strength.
 */
using Pelsara.Mirage.Client;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class TileObjectState
	{
		public int tileObjectType;
		public string tileObjectId;
		public string templateId;
		public string controllerId;
		public int level;
		public int strength;
	}
}
