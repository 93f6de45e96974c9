/*
 * Game modes with fixed explicit values, with None equal to zero.
 */
namespace Pelsara.Mirage.Client.Data
{
	public enum GameType
	{
		None = 0,
		Ranked = 1,
		Campaign = 2,
		Trials = 3,
		Challenge = 4
	}
}
