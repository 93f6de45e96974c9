/*
 * Playable cards with their target tiles, plus recycle options; both lists start empty, not null.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class OptionsData
	{
		public List<PlayOption> playOptions = new List<PlayOption>();
		public List<string> recycleOptions = new List<string>();
	}
	
}
