namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	/// <summary>
	/// A board piece; the short names are the wire keys.
	/// </summary>
	public class PieceData
	{
		public string id; // tileObject ID
		public string tId; // card template
		public string cId; // card instance
		public string pId; // player ID
		public int lvl;
		public int str; // strength
		/// <summary>
		/// Status ids applied to the piece.
		/// </summary>
		public string[] sts;
	}
}
