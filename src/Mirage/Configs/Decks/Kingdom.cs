/*
 * Deck kingdoms; None is -1 and Neutral takes the zero value.
 */
namespace Pelsara.Mirage.Configs.Decks
{
	public enum Kingdom
	{
		None = -1,
		Neutral = 0,
		Swarm = 1,
		Preservation = 2,
		Besiege = 3,
		Counter = 4
	}
}
