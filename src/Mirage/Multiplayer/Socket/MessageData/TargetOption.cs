/*
 * One legal target for a play option, identified by tile id.
 */
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class TargetOption
	{
		public string tileId;
	}
}
