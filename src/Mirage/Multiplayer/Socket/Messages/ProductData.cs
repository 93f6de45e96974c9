/*
 * Holds a product price as an integer and a link string.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class ProductData
	{
		public int price;
		public string link;
	}
}
