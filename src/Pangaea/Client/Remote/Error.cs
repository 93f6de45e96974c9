/*
 * Remote error with an unsigned numeric code and a message.
 */
namespace Pelsara.Pangaea.Client.Remote
{
	public struct Error
	{
		public uint code;
		public string message;
	}
}
